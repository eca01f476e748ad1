/*
 * Declares a component type with no members or behaviour.
 */
using UnityEngine; 
using Bolt;

public class EventManager : MonoBehaviour {
}
