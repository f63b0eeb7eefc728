/*
 * Pools instances of a prefab, each given a PullObject. GetAvailableObject reuses the first
 * instance whose own active flag is off, or instantiates a new one and grows the pool. Instances
 * are switched off when their PullObject reports becoming invisible, and all of them on save-me,
 * play and game-finished events.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pull : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private int pullInitialSize;

    private List<PullObject> pull;

    void Start()
    {
        pull = new List<PullObject>(pullInitialSize);
        fillPull();

        GameController.Instance.OnPlayerUsedSaveMe += disablePullObjects;
        GameController.Instance.OnPlay += disablePullObjects;
        GameController.Instance.OnGameFinished += disablePullObjects;
    }

    /// <summary>
    /// Needs Start to have run, since pull is created there. An inactive instance is returned still
    /// inactive, and until the caller activates it, later calls return the same one.
    /// </summary>
    public GameObject GetAvailableObject()
    {
        PullObject availableObject = pull.Find(p => !p.gameObject.activeSelf);
        return (availableObject ?? addNewObjectInPull()).gameObject;
    }

    private void OnPullObjectBecameInvisible(PullObject pullObject)
    {
        pullObject.gameObject.SetActive(false);
    }

    private PullObject addNewObjectInPull()
    {
        var newPullObject = instantiatePrefab().GetComponent<PullObject>();
        pull.Add(newPullObject);
        return newPullObject;
    }

    private void fillPull()
    {
        for (int i = 0; i < pullInitialSize; i++)
        {
            pull.Add(instantiatePrefab().GetComponent<PullObject>());
        }
    }

    private GameObject instantiatePrefab()
    {
        GameObject prefabInstance = Instantiate(prefab.gameObject);
        prefabInstance.AddComponent<PullObject>();
        prefabInstance.GetComponent<PullObject>().OnObjectBecameInvisible += OnPullObjectBecameInvisible;

        return prefabInstance;
    }

    private void disablePullObjects()
    {
        for (int i = 0; i < pull.Count; i++)
        {
            pull[i].gameObject.SetActive(false);
        }
    }
}
