/*
 * Base payload for aggregator events, carrying a playingTime that defaults to 4.
 */
using UnityEngine;

public class EventMessage {

	public float playingTime = 4f;
}
