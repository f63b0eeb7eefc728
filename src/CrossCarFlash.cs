/*
 * Decides whether a character is just ahead of this vehicle, replacing the BusHorn proximity test
 * with a bounding-box check. CharacterAtFront tries the player, then each random enemy, then the
 * single enemy from GetEnemyRandomControllerXL, and stops at the first that passes.
 */
using UnityEngine;

public class CrossCarFlash : BusHorn
{
    protected override bool IsNear()
    {
        return CharacterAtFront();
    }

    public bool CharacterAtFront()
    {
        Vector3 max = item.GetBoxMax();
        Vector3 min = item.GetBoxMin();

        if (CharacterAtFrontCondition(GameController.instance.GetPlayerController(), max, min))
            return true;

        System.Collections.Generic.List<ControllerEnemyRandom> enemies = GameController.instance.GetEnemyRandomController();
        for (int i = 0; i < enemies.Count; i++)
        {
            if (CharacterAtFrontCondition(enemies[i], max, min))
                return true;
        }

        ControllerEnemyRandom leader = GameController.instance.GetEnemyRandomControllerXL();
        if (CharacterAtFrontCondition(leader, max, min))
            return true;

        return false;
    }

    private bool CharacterAtFrontCondition(Controller character, Vector3 myMax, Vector3 myMin)
    {
        Vector3 max = character.GetBoxMax();
        Vector3 min = character.GetBoxMin();

        float dist = 1.8f;
        float sep = 1.0f;

        // The character's box must start beyond this box on x in the direction item reports
        // facing, with a gap above 0 and below 1.8. Example: facing left with myMax.x 10 and
        // character min.x 11 gives a gap of 1, which passes.
        if ((item.LookLeft(transform.forward, Vector3.right) && min.x - myMax.x > 0f && min.x - myMax.x < dist) ||
            (item.LookRight(transform.forward, Vector3.right) && myMin.x - max.x > 0f && myMin.x - max.x < dist))
        {
            // The four clauses accept a character box that crosses the lower edge, crosses the
            // upper edge, lies inside, or covers all of this box's z span widened by 1.0 on each
            // side.
            if ((max.z > myMin.z - sep && min.z < myMin.z - sep) ||
                (max.z > myMax.z + sep && min.z < myMax.z + sep) ||
                (max.z < myMax.z + sep && min.z > myMin.z - sep) ||
                (max.z > myMax.z + sep && min.z < myMin.z - sep))
            {
                return true;
            }
        }

        return false;
    }
}
