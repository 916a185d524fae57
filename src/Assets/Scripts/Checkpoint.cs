/*
 * When an object named primary_body enters this trigger, sends its ID upward so a SetCheckpoint
 * handler on it or an ancestor can track laps.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField]
    private int CheckpointID;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if("primary_body" == other.gameObject.name)
        {
            other.gameObject.SendMessageUpwards("SetCheckpoint", CheckpointID);
        }
    }
}
