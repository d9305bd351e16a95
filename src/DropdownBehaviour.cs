/*
 * Drives a dropdown: a button toggles an options panel and swaps the open and close icons, and
 * picking an option shows its name on the label and closes the panel. Start fills the panel with
 * four generated options, and each one reports back through its OptionSelected event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DropdownBehaviour : MonoBehaviour
{

    // Variables
    [SerializeField]
    GameObject panel;

    [SerializeField]
    Text selectedOptionLabel;

    [SerializeField]
    GameObject open;

    [SerializeField]
    GameObject close;

    bool mIsOpened;

    DropdownOptionBehaviour mSelectedOption;

    List<DropdownOptionBehaviour> mOptionsList = new List<DropdownOptionBehaviour>();

    // Use this for initialization
    void Start()
    {
        AddOptions();
    }

    // Getters and Setters
    public DropdownOptionBehaviour SelectedOption
    {
        get { return mSelectedOption; }
        private set
        {
            mSelectedOption = value;
            selectedOptionLabel.text = value.OptionName;
            // Every selection also closes the panel, so callers need not close it themselves.
            Close();
        }
    }

    // External method
    public void OnClick()
    {
        if (mIsOpened)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        open.SetActive(false);
        close.SetActive(true);
        panel.SetActive(true);
        mIsOpened = true;
    }

    public void Close()
    {
        open.SetActive(true);
        close.SetActive(false);
        panel.SetActive(false);
        mIsOpened = false;
    }

    // Internal Methods
    void OnOptionSelected(DropdownOptionBehaviour option)
    {
        SelectedOption = option;

        // The chosen option is hidden from the list and all the others are shown, so the current
        // choice never appears as an option.
        for (int i = 0; i < mOptionsList.Count; i++)
        {
            DropdownOptionBehaviour currentOption = mOptionsList[i];

            if (currentOption == option)
            {
                currentOption.Hide();
            }
            else
            {
                currentOption.Show();
            }
        }
    }

    void AddOption(int id, string name)
    {
        DropdownOptionBehaviour newOption = DropdownOptionBehaviour.InstantiateNew(
            id,
            name,
            panel.transform
        );

        // An option that fails to instantiate is skipped and gets no handler.
        if (newOption != null)
        {
            mOptionsList.Add(newOption);

            newOption.OptionSelected += OnOptionSelected;
        }
    }

    void AddOptions()
    {
        // Creates ids 0 to 3, named "Option 0" to "Option 3".
        for (int i = 0; i < 4; i++)
        {
            AddOption(i, "Option " + i);
        }
    }
}
