/*
 * Steps a setting through a list of string values, wrapping at both ends, and shows the current
 * value as the key of a localized label. InitOption may replace the list, then sets the value and
 * finds its index, so later steps start from it.
 */
using UnityEngine;

public class ConfigOptionBehaviour : MonoBehaviour {

  [SerializeField] private string[] optionValues;
  [SerializeField] private UILocalize optionValue;

  private int mOptionIndex;
  private string mOptionValue = string.Empty;

  public void InitOption(string value, string[] options = null)
  {
    if (options != null)
      optionValues = options;

    OptionValue = value;

    // If the value is not in the list, the index keeps its old value, which is initially 0; with
    // values {yes,no} and value "maybe", NextOption then shows "no".
    SetIndex();
  }

  public string OptionValue
  {
    get { return mOptionValue; }
    private set
    {
      mOptionValue = value;
      optionValue.Key = value;
    }
  }

  public void NextOption()
  {
    // With three values, index 2 wraps to 0.
    if (mOptionIndex < optionValues.Length - 1)
      mOptionIndex++;
    else
      mOptionIndex = 0;

    OptionValue = optionValues[mOptionIndex];
  }

  public void PreviousOption()
  {
    if (mOptionIndex > 0)
      mOptionIndex--;
    else
      mOptionIndex = optionValues.Length - 1;

    OptionValue = optionValues[mOptionIndex];
  }

  private void SetIndex()
  {
    int i = 0;
    bool found = false;
    while (!found && i < optionValues.Length)
    {
      if (mOptionValue == optionValues[i])
        found = true;
      else
        i++;
    }
    if (found)
      mOptionIndex = i;
  }
}
