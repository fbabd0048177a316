using UnityEngine;

/// <summary>
/// The overlay UI that stays over the scenes (its buttons are its child objects). Reading Instance
/// makes it when no scene holds one.
/// </summary>
public class MainUI : MonoBehaviour
{
    private static MainUI instance;
    public static MainUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MainUI>();
            }
            if (instance == null)
            {
                instance = new GameObject("MainUI").AddComponent<MainUI>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void Show()
    {
        SetChildrenActive(true);
    }

    public void Hide()
    {
        SetChildrenActive(false);
    }

    private void SetChildrenActive(bool active)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(active);
        }
    }
}
