/*
 * Activates the first listed GameObject whose stage matches the current level's stage; other
 * entries are left as they are, and nothing happens when no level is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChanceGOByStage : MonoBehaviour
{
    public List<GOByStage> gameObjects;

    public void Awake()
    {
        if(Manager.Instance.CurrentLevel != null)
        {
            Stages currentStage = ChanceByStage.GetStage( Manager.Instance.CurrentLevel.ID);

            foreach (GOByStage item in gameObjects)
            {
                if(!item.stage.Equals(currentStage))
                {
                    continue;
                }

                item.game.SetActive(true);

                return;
            }
        }
    }
}

[System.Serializable]
public class GOByStage
{
    public GameObject game;
    public Stages stage;
}
