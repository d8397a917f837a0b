/*
 * Holds every setting of one level as a serializable plain object: a fixed 8 by 8 by 4 grid of int
 * cells, star coordinates, background and camera values, three optional Coddy sections, a set of
 * allowed-method flags and a list of creatable block coordinates. It has no methods, so its fields
 * keep whatever the initializers give until other code assigns them.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Level
{
    /// <summary>
    /// Allocated at 8 by 8 by 4 on construction, so valid indices run 0 to 7, 0 to 7 and 0 to 3,
    /// and every cell starts at 0.
    /// </summary>
    public int[,,] Map = new int[8, 8, 4];
    public List<MapCoords> Stars = new List<MapCoords>();

    public int BackGroundType = 4;

    public float CameraLookX = 1.96f;
    public float CameraLookY = 0.00f;
    public float CameraLookZ = 1.71f;
    public float CameraFiledOfView = 60.00f;

    public bool BlueCoddy = false;
    /// <summary>
    /// Has no initializer, so it stays null until assigned, even after BlueCoddy is set to true;
    /// the Red and Green positions behave the same way.
    /// </summary>
    public MapCoords BlueCoddyPosition;
    public int BlueCoddy_Rotate = 0;
    public int BlueCoddy_Main = 0;
    public int BlueCoddy_Proc1 = 0;
    public int BlueCoddy_Proc2 = 0;
    public int BlueCoddy_Proc3 = 0;
    public int BlueCoddy_IF_A = 0;
    public int BlueCoddy_IF_B = 0;
    public int BlueCoddy_FOR = 0;

    public bool RedCoddy = false;
    public MapCoords RedCoddyPosition;
    public int RedCoddy_Rotate = 0;
    public int RedCoddy_Main = 0;
    public int RedCoddy_Proc1 = 0;
    public int RedCoddy_Proc2 = 0;
    public int RedCoddy_Proc3 = 0;
    public int RedCoddy_IF_A = 0;
    public int RedCoddy_IF_B = 0;
    public int RedCoddy_FOR = 0;

    public bool GreenCoddy = false;
    public MapCoords GreenCoddyPosition;
    public int GreenCoddy_Rotate = 0;
    public int GreenCoddy_Main = 0;
    public int GreenCoddy_Proc1 = 0;
    public int GreenCoddy_Proc2 = 0;
    public int GreenCoddy_Proc3 = 0;
    public int GreenCoddy_IF_A = 0;
    public int GreenCoddy_IF_B = 0;
    public int GreenCoddy_FOR = 0;

    /// <summary>
    /// These flags have no initializer and so start as false, while the fields above state their
    /// defaults explicitly.
    /// </summary>
    public bool AllowMethod_Forward;
    public bool AllowMethod_Left;
    public bool AllowMethod_Right;
    public bool AllowMethod_Sleep;
    public bool AllowMethod_Jump;
    public bool AllowMethod_Use;
    public bool AllowMethod_PickUp;
    public bool AllowMethod_Create;
    
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<MapCoords> BlocksForCreation = new List<MapCoords>();
}
