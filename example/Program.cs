using System;
using UnityEngine;

/// <summary>
/// Plays one parking level on the stand-in engine, doing Unity's part: the first truck bumps a wall
/// once (left out with --no-bump), each truck is driven onto its spot, and what the level shows at
/// its end is printed.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        bool bump = Array.IndexOf(args, "--no-bump") < 0;
        Engine.Reset();
        ParkingLevel level = ParkingLevel.Build(5);
        Engine.Run(1);
        if (bump)
        {
            level.trucks[0].gameObject.SendMessage("OnCollisionEnter", new Collision(level.wall));
            Engine.Run(1);
        }
        level.Park(0);
        Engine.Run(1.5f);
        level.Park(1);
        Engine.Run(1);

        MySceneManager s = level.scene;
        Console.WriteLine("Level " + s.numLevelCompleteText.text + " complete");
        Console.WriteLine("Objective reward:  " + s.objectiveRewardText.text);
        Console.WriteLine("Coins:             " + s.coinsText.text + " (reward " + s.coinRewardText.text + ")");
        Console.WriteLine("Wall-hit penalty:  " + s.carDamagePenaltyText.text);
        Console.WriteLine("Traffic penalty:   " + s.trafficDamagePenaltyText.text);
        Console.WriteLine("Total:             " + s.totalRewardText.text);
        Console.WriteLine("Saved balance:     " + PlayerPrefs.GetInt("StoreTotalValue"));
        Console.WriteLine("Lives left:        " + level.parking.nLife);
        Console.WriteLine("Stars:             " + level.stars.sprite + " (saved: " + PlayerPrefs.GetInt("Level5") + ")");
    }
}
