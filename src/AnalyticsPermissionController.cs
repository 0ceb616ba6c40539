/*
 * Stores the player's analytics choice in PlayerPrefs as 1 for accept or 0 for decline, then loads
 * the next scene in build order; once a choice is saved, this scene skips itself on wake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnalyticsPermissionController : MonoBehaviour
{
    private void Awake()
    {
        if (PlayerPrefs.HasKey("AnalyticsPermission"))
        {
            Proceed();
        }
    }

    public void Accept()
    {
        SetPermission(1);
        Proceed();
    }

    public void Decline()
    {
        SetPermission(0);
        Proceed();
    }

    void SetPermission(int val)
    {
        PlayerPrefs.SetInt("AnalyticsPermission", val);
        PlayerPrefs.Save();
    }

    void Proceed()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
