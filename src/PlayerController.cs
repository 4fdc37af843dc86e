using UnityEngine;
using System;


/// <summary>
/// Serializable lets these settings groups show as nested fields in the Unity inspector of whatever
/// component holds them.
/// </summary>
[Serializable]
public class TurnSettings
{
   // how fast should yaw be effected?
    public float YawSmooth = 3f;

    //how fast should pitch be effected?
    public float PitchSmooth = 4f;
}

/// <summary>
/// this class represents the movement speed smoothness
/// </summary>
[Serializable]
public class MovementSpeed
{
    public float ThrustAccel = 15f;
	public float MaxThrust = 30.0f;
	public float MinThrust = 15f;
	
	public float BoostAccel = 100.0f;
	public float BoostMaxThrust = 100.0f;
	
	public float BrakePower = 30.0f;
    public float MinBrakeThrust = 5f;
	
	public float ThrustSmooth = 5.0f;
    public float StrafeSpeed = 5f;
	public float RollSpeed = 5.0f;

	public float ArcadeScalar = 0.75f;
}

[Serializable]
public class BankSettings
{
    //The masimum anlge that the ship will bank
    public float MaxBankAngle = 60f;

	public float BankSmooth = 1.0f;
}
