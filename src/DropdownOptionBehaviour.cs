using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of a DropdownBehaviour's panel; clicking it tells the dropdown it was chosen.
/// </summary>
public class DropdownOptionBehaviour : MonoBehaviour
{

    // Variables
    [SerializeField]
    Text optionLabel;

    string mOptionName;

    public event Action<DropdownOptionBehaviour> OptionSelected;

    /// <summary>
    /// Returns null if the "DropdownOption" resource is missing or lacks this component.
    /// </summary>
    public static DropdownOptionBehaviour InstantiateNew(int id, string name, Transform parent)
    {
        DropdownOptionBehaviour result = null;
        GameObject instanceObj = Instantiate(Resources.Load("DropdownOption")) as GameObject;

        if (instanceObj != null)
        {
            instanceObj.transform.SetParent(parent);
            instanceObj.transform.localPosition = Vector3.zero;
            instanceObj.transform.localScale = Vector3.one;

            result = instanceObj.GetComponent<DropdownOptionBehaviour>();

            if (result != null)
            {
                result.Init(name);
            }
        }

        return result;
    }

    // Getters and Setters
    public string OptionName
    {
        get { return mOptionName; }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // External method
    public void OnClick()
    {
        if (OptionSelected != null)
        {
            OptionSelected(this);
        }
    }

    // Internal Methods
    void Init(string name)
    {
        mOptionName = name;
        optionLabel.text = name;
    }
}
