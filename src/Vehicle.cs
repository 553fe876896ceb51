/*
 * A MonoBehaviour with no members, so it adds no state or behaviour.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
}
