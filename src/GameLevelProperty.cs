/*
 * Serializable level layout: a list of per-tile settings plus turn and time counts, with
 * SoilProperty holding the same tile fields that the Soil component exposes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameLevelProperty
{
    public List<SoilProperty> soilList;
    public int turn;
    public int time;
}

[Serializable]
public class SoilProperty
{
    public bool hasWater;
    public bool isEnd;
    public bool hasPurifier;
    public bool hasPolution;
    public bool hasDoor;
    public int rotation;
    public int soilID;
    public int purifierID;
    public int polutionID;
}
