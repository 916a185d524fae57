/*
 * Any collision with something other than the object named racecar counts as breaking the egg: it
 * shows the reset screen and tells the car to freeze its lap timing.
 */
using UnityEngine;

public class Egg : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if("racecar" == collision.gameObject.name)
        {
            return;
        }
        Debug.Log("Scrambled Eggcellence!");
        FindObjectOfType<ResetManager>().SendMessage("ResetRequired");
        GameObject.Find("racecar").SendMessage("SetEggBroken");
    }
}
