using UnityEngine;

/// <summary>
/// Sounds the horn of a crossing car once each time a runner comes near it.
/// </summary>
public class BusHorn : MonoBehaviour
{
    public string hornSound = "Horn";
    public float nearDistance = 15f;

    protected Item item;
    private bool near;

    void Awake()
    {
        item = GetComponent<Item>();
    }

    void Update()
    {
        bool isNear = item.IsItemActive() && GameAttribute.gameAttribute.isPlaying && IsNear();
        if (isNear && !near)
            SoundManager.Instance.Play(hornSound);
        near = isNear;
    }

    protected virtual bool IsNear()
    {
        return Mathf.Abs(GameController.instance.GetPlayerController().transform.position.z - transform.position.z) < nearDistance;
    }
}
