using UnityEngine;

/// <summary>
/// The level menu's star sprites, for one, two and three stars.
/// </summary>
public class LevelMenu : MonoBehaviour
{
    public Sprite star01;
    public Sprite star02;
    public Sprite star03;
}
