using System;
using UnityEngine;

/// <summary>
/// Style is the look that a player gives a car: its parts, wheels, wrap, paint and finish
/// </summary>
[Serializable]
public class Style
{
    public bool isMatte;
    public bool isExtraGloss;
    public bool HasZoomies;
    public bool HasSideExit;
    public bool HasParachutes;
    public bool HasSupercharger;
    public bool HasWheelieBar;
    public bool HasSingleWheelieBar;
    public bool hasSlicks;

    public string Wheels;
    public string Spoiler;
    public string Hood;
    public string wrapData;

    public Color Color;
}
