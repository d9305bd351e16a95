/*
 * Exposes the scene object's name and shows or hides the menu by switching it active or inactive.
 */
using UnityEngine;

public class MenuBehaviour : MonoBehaviour
{
    public string Name
    {
        get
        {
            return gameObject.name;
        }
    }    

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }    
}
