using UnityEngine;

public class Wheel : MonoBehaviour
{
    //the wheel mesh of this holder
    public GameObject model;
}
