/*
 * Defines an empty component whose only constructor does nothing.
 */
using UnityEngine;

class FacebookManager : MonoBehaviour {
	public FacebookManager () {
	}
}
