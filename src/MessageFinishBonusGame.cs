/*
 * Event payload carrying one selected id, which the constructor always sets from its argument.
 */
using UnityEngine;

public class MessageFinishBonusGame : EventMessage {

	public int selected_id = -1;

	public MessageFinishBonusGame(int id){
		selected_id = id;
	}
}
