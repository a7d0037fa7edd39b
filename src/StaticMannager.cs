using UnityEngine;

/// <summary>
/// State shared by the scripts across objects and scenes.
/// </summary>
public class StaticMannager {

	public static bool Parking;
	public static bool TimeUp;
	public static bool IsHumanMove;
	public static bool Timmer;
	public static bool ChangeCamera;

	public static int TimeLeft;
	public static int CurrentBike;
	public static int PessangerIndex;
	public static int PessangerIntialPosIndex;

	public static float TimeLeftF;
}
