/*
 * An EventMessage subclass that adds no fields, so it keeps the default playingTime of 4.
 */
using UnityEngine;

public class MessageAnticipation : EventMessage{
}
