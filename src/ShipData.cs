using UnityEngine;

/// <summary>
/// Fleet data on the ShipData object: the size of each ship type and the mapping from a button's
/// place in the action list to a DoActionCammond case.
/// </summary>
public class ShipData : MonoBehaviour
{
    // Patrol boat, submarine, battleship, destroyer, carrier.
    private int[] shipSize = new int[5] { 2, 3, 4, 3, 5 };
    private int[] actionCommand = new int[4] { 0, 1, 2, 3 };

    public int GetShipSize(int type)
    {
        return shipSize[type];
    }

    public int getActionCommandIndex(int place)
    {
        return actionCommand[place];
    }
}
