/*
 * Shows the reset screen when asked. On the Reset button or OnResetGame, hides the screen and
 * sends Reset to the car, restoring spawn positions and lap state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetManager : MonoBehaviour
{
    // Components
    [SerializeField]
    private GameObject ResetScreen;
    [SerializeField]
    private GameObject Racecar;

    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetButtonDown("Reset"))
        {
            OnResetGame();
        }
    }

    public void ResetRequired()
    {
        ResetScreen.SetActive(true);
    }

    public void OnResetGame()
    {
        ResetScreen.SetActive(false);
        Racecar.SendMessage("Reset");
    }
}
