using UnityEngine;

/// <summary>
/// Game over label with no conditions or behaviour of its own.
/// </summary>
public class GOBoosterLabel : GameOverLabel
{
}
