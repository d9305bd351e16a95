/*
 * Drives a team-creation screen where the player edits a crest, a jersey and a team name, then
 * saves them through the backend. Start copies the account's crest, jersey and name into local
 * model fields, builds the crest element grid and colour palette, and may randomize both designs
 * during the tutorial. Button handlers switch between crest and jersey mode and between crest
 * sub-modes; each switch destroys the current grid and palette items and rebuilds them from the
 * cached crest data. Element and colour callbacks update the model and the visual previews
 * together and move the selection highlights. OnCreateButtonClicked sends the model and writes it
 * back to the account only when the request succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreateCrestBehaviour : MonoBehaviour {
  /// <summary>
  /// Colour id given to the filling and pattern previews in the element grid, and passed as the
  /// first colour tab's label parameter.
  /// </summary>
  private const string CHOOSE_COLOR = "1";
  /// <summary>
  /// Colour id used for frames, for head, foot and icon parts that are removed, and as the second
  /// colour tab's label parameter.
  /// </summary>
  private const string DEFAULT_COLOR = "2";
  /// <summary>
  /// Matches a run of 4 to 20 letters, digits or underscores; it is the second of the three checks
  /// in ValidateName.
  /// </summary>
  private const string NAME_VALIDATION1 = @"[a-zA-Z0-9_]{4,20}";
  /// <summary>
  /// Requires the name to begin with a letter; it is the last check in ValidateName.
  /// </summary>
  private const string NAME_VALIDATION2 = @"\A[a-zA-Z]";
  /// <summary>
  /// Localization keys for the three ValidateName failures, in the order the checks run: length,
  /// allowed characters, first letter.
  /// </summary>
  private const string NAME_ERROR0 = "name_error0";
  private const string NAME_ERROR1 = "name_error1";
  private const string NAME_ERROR2 = "name_error2"; 
  /// <summary>
  /// Localization key with a parameter, used for the two tab labels in frame/filling/pattern mode;
  /// COLOR_KEY is the plain label used for the single tab in the other modes.
  /// </summary>
  private const string COLOR_KEY_PARAM = "color_key_param";
  private const string COLOR_KEY = "color_key";

  //ENVIRONMENT------------------------------------------------------------------

  [SerializeField]
  private CrestVisualBehaviour visualCrest;

  [SerializeField]
  private JerseyVisualBehaviour visualJersey;

  [SerializeField]
  private InputField teamNameLabel;

  [SerializeField]
  private Transform crestElementColorGrid;

  [SerializeField]
  private Transform crestElementGrid;

  [SerializeField]
  private Transform jerseyElementColorGrid;

  [SerializeField]
  private GameObject crestMode;

  [SerializeField]
  private GameObject jerseyMode;

  [SerializeField]
  private GameObject colorPalettePrimaryTabOn;

  [SerializeField]
  private GameObject colorPaletteSecondaryTabOn;

  [SerializeField]
  private GameObject colorPalettePrimaryTabOff;

  [SerializeField]
  private GameObject colorPaletteSecondaryTabOff;

  [SerializeField]
  private Color elementChooseColor;

  [SerializeField]
  private Transform crestElementSelectionFrame;

  [SerializeField]
  private Transform jerseyElementSelectionFrame;

  [SerializeField]
  private NoCrestElementBehaviour noCrestElementIcon;

  [SerializeField]
  private ScrollRect crestElementsScroll;

  [SerializeField]
  private Text[] colorTabsParamLabels;

  [SerializeField]
  private MenusButtonBehaviour buttonsMenu;

  [SerializeField]
  private TutorialManager tutorial;

  //MODEL------------------------------------------------------------------
  private Crest myCrest;
  /// <summary>
  /// Working copies of the account's jersey and team name; they go back to Account only after a
  /// successful save in OnCreateButtonClicked.
  /// </summary>
  private Jersey myJersey;
  private string myTeamName;
  
  /// <summary>
  /// Which editor panel is shown; it is set only by ActivateCrestMode and ActivateJerseyMode.
  /// </summary>
  private create_mode currentMode;
  /// <summary>
  /// Crest sub-mode whose elements are in the grid; the Select* helpers compare against it so that
  /// only a visible grid or palette has its highlight moved.
  /// </summary>
  private crest_modes currentCrestMode;
  private Jersey.jersey_element currentJerseyMode;
  /// <summary>
  /// Highlighted items in the element grid and in whichever palette was loaded last; each is
  /// switched off before the field is replaced.
  /// </summary>
  private CrestElementBehaviour selectedCrestElement;
  private CrestColorItemBehaviour selectedColorElement;
  /// <summary>
  /// Live grid and palette items, kept so that their event handlers can be removed and their
  /// GameObjects destroyed before a rebuild.
  /// </summary>
  private List<CrestElementBehaviour> currentCrestElementsList;
  private List<CrestColorItemBehaviour> currentCrestColorsElementsList;
  private List<CrestColorItemBehaviour> currentJerseyColorsElementsList;
  /// <summary>
  /// True only in frame/filling/pattern mode, where the palette has two tabs (filling colour and
  /// pattern colour).
  /// </summary>
  private bool isMultipleColorTabActive;
  private bool isSecondaryColorTabSelected;
  /// <summary>
  /// Filled from the cached colour dictionary; only its Count is read, to bound the random colour
  /// ids.
  /// </summary>
  private List<Color> colorList;

  /// <summary>
  /// Top-level panel: crest editing or jersey editing.
  /// </summary>
  public enum create_mode {
		crest, jersey
	}

  /// <summary>
  /// Crest sub-modes in declaration order, so a button id cast to this enum maps 0 to
  /// frameFillingAndPattern, 1 to head, 2 to foot and 3 to icon.
  /// </summary>
  public enum crest_modes {
    frameFillingAndPattern, head, foot, icon
  }

//MONOBEHAVIOUR METHODS
    void Start() {
        // The model must be loaded before FirstConfiguration, because the grid loaders mark as
        // selected the item whose ids match myCrest.
        myCrest = Account.Instance.Crest;
        visualCrest.DrawCrest(myCrest);
        myJersey = Account.Instance.Jersey;
        visualJersey.DrawJersey(myJersey);
        myTeamName = Account.Instance.TeamName;
        teamNameLabel.text = myTeamName;
        noCrestElementIcon.OnNoElementSelected += OnNoElementSelected;
        // Created empty so that ClearCrestElementsGrid has a list to walk before any loader has
        // run.
        currentCrestElementsList = new List<CrestElementBehaviour>();
        // Builds the crest grid and palette in frame/filling/pattern mode; CreateColorList runs
        // afterwards but before the random calls below, which need colorList.Count.
        FirstConfiguration();
        LoadingPopupBehaviour.Instance.Hide(false);
        CreateColorList();
        // Saving happens before any scene change through the menu, and also when the forced
        // tutorial step completes, after which the next tutorial scene is loaded.
        buttonsMenu.RegisterPreChangeSceneAction(OnCreateButtonClicked);
        tutorial.ShowTutorialForced(0, () => OnCreateButtonClicked(() => ScenesManagerBehaviour.Instance.GoToNextTutorialScene()));
        // During the tutorial both designs are randomized; the jersey goes first, so the screen
        // ends in crest mode.
        if (!Account.Instance.IsTutorialFinished) {
            AudioManager.Instance.PlayLongMailAlert();
            OnRandomJerseyClicked();
            OnRandomCrestClicked();
        }
    }

    /// <summary>
    /// Releases the palette items and the handler subscribed in Start.
    /// </summary>
    private void OnDestroy()
    {
      ClearCrestColorElementsGrid();
      noCrestElementIcon.OnNoElementSelected -= OnNoElementSelected;
    }

//------------------------------------------- public methods -------------------------------------------

  public void OnCrestsConfigButtonPressed(BaseEventData data)
  {
    // Reads the pressed button's id and casts it to crest_modes, for example id 3 becomes icon.
    IdentifiableButtonBehaviour button = data.selectedObject.GetComponent<IdentifiableButtonBehaviour>();
    int index = button.ButtonId;
    crest_modes mode = (crest_modes) index;
      Color color = Color.white;
      // Coming from jersey mode, the crest panel is rebuilt even if the same sub-mode is picked
      // again, because the palette currently holds jersey colours.
      if (currentMode == create_mode.jersey) {
        crestElementSelectionFrame.position = data.selectedObject.transform.position;
        ActivateCrestMode();
        // ConfigurateCrestMode sets currentCrestMode, so the switch below reads the newly chosen
        // sub-mode; frameFillingAndPattern opens on the filling colour because the secondary tab
        // is reset.
        ConfigurateCrestMode(mode);
        switch (currentCrestMode) {
          case crest_modes.frameFillingAndPattern:
          color = myCrest.Filling.Color;
          break;
          case crest_modes.head:
          color = myCrest.Head.Color;
          break;
          case crest_modes.foot:
          color = myCrest.Foot.Color;
          break;
          case crest_modes.icon:
          color = myCrest.Icon.Color;
          break;
        }
        LoadColorsPalette(create_mode.crest, color);
        return;
      }
      // Within crest mode, picking the sub-mode already shown changes nothing.
      if (mode == currentCrestMode)
      {
        return;
      }
      crestElementSelectionFrame.position = data.selectedObject.transform.position;
      // ConfigurateCrestMode also clears the colour grids, so the palette is rebuilt below with
      // the current colour of the part being edited highlighted.
      ConfigurateCrestMode(mode);
      switch (currentCrestMode) {
        case crest_modes.frameFillingAndPattern:
        color = myCrest.Filling.Color;
        break;
        case crest_modes.head:
        color = myCrest.Head.Color;
        break;
        case crest_modes.foot:
        color = myCrest.Foot.Color;
        break;
        case crest_modes.icon:
        color = myCrest.Icon.Color;
        break;
       }
      LoadColorsPalette(create_mode.crest, color);
  }

  public void OnJerseyConfigButtonPressed(BaseEventData data)
  {
    IdentifiableButtonBehaviour button = data.selectedObject.GetComponent<IdentifiableButtonBehaviour>();
    int index = button.ButtonId;
    // Button ids map to Jersey.jersey_element by their underlying value.
    Jersey.jersey_element mode = (Jersey.jersey_element) index;
    if (currentMode != create_mode.jersey)
    {
      jerseyElementSelectionFrame.position = data.selectedObject.transform.position;
      // Clears any existing palette items before switching panels; the palette is then rebuilt
      // with the chosen part's current colour highlighted.
      ConfigurateJerseyMode();
      ActivateJerseyMode();
      switch (mode) {
        case Jersey.jersey_element.chest:
        LoadColorsPalette(create_mode.jersey, myJersey.Chest.Color);
        // currentJerseyMode is set after the palette loads; OnColorSelected and
        // SelectCurrentJerseyColor read it to decide which jersey part a colour applies to.
        currentJerseyMode = Jersey.jersey_element.chest;
        break;
        case Jersey.jersey_element.arms:
        LoadColorsPalette(create_mode.jersey, myJersey.Arms.Color);
        currentJerseyMode = Jersey.jersey_element.arms;
        break;
        case Jersey.jersey_element.detail:
        LoadColorsPalette(create_mode.jersey, myJersey.Detail.Color);
        currentJerseyMode = Jersey.jersey_element.detail;
        break;
      }      
      return;
    }
    // Selecting the jersey part already being edited does nothing.
    if (mode == currentJerseyMode)
    {
      return;
    }
    jerseyElementSelectionFrame.position = data.selectedObject.transform.position;
    ConfigurateJerseyMode();
    switch (mode) {
      case Jersey.jersey_element.chest:
      LoadColorsPalette(create_mode.jersey, myJersey.Chest.Color);
      currentJerseyMode = Jersey.jersey_element.chest;
      break;
      case Jersey.jersey_element.arms:
      LoadColorsPalette(create_mode.jersey, myJersey.Arms.Color);
      currentJerseyMode = Jersey.jersey_element.arms;
      break;
      case Jersey.jersey_element.detail:
      LoadColorsPalette(create_mode.jersey, myJersey.Detail.Color);
      currentJerseyMode = Jersey.jersey_element.detail;
      break;
    }
  }

  public void OnColorTab1Clicked()
  {
    // The tabs only respond in frame/filling/pattern mode; elsewhere isMultipleColorTabActive is
    // false and the click does nothing.
    if (isMultipleColorTabActive) {
        isSecondaryColorTabSelected = false;
        // The palette is rebuilt rather than re-highlighted, so the item matching the filling
        // colour becomes the selected one.
        ClearCrestColorElementsGrid();
        LoadColorsPalette(create_mode.crest, myCrest.Filling.Color);
        ManageColorTabs();
      }
  }

  public void OnColorTab2Clicked()
  {
    if (isMultipleColorTabActive) {
        // The pattern tab works like the filling tab but highlights the pattern colour, and
        // OnColorSelected then writes to the pattern.
        isSecondaryColorTabSelected = true;
        ClearCrestColorElementsGrid();
        LoadColorsPalette(create_mode.crest, myCrest.Pattern.Color);
        ManageColorTabs();
      }
  }

  public void OnRandomCrestClicked()
  {
    // Outside crest mode, the crest palette is rebuilt around the frame colour and the crest panel
    // is shown before any parts are randomized.
    if (currentMode != create_mode.crest) {
      ClearCrestColorElementsGrid();
      LoadColorsPalette(create_mode.crest, myCrest.Frame.Color);
      ActivateCrestMode();
    }
    // Each part is randomized on its own; only the part matching the visible sub-mode has its grid
    // and palette highlight moved.
    SetRandomCrestElement(crest_modes.frameFillingAndPattern);
    SetRandomCrestElement(crest_modes.head);
    SetRandomCrestElement(crest_modes.foot);
    SetRandomCrestElement(crest_modes.icon);
  }

  public void OnRandomJerseyClicked()
  {
    // Mirrors OnRandomCrestClicked: outside jersey mode, the jersey palette is loaded around the
    // chest colour and the jersey panel is shown first.
    if (currentMode != create_mode.jersey) {
      ClearJerseyColorElementsGrid();
      LoadColorsPalette(create_mode.jersey, myJersey.Chest.Color);
      ActivateJerseyMode();
    }
    SetRandomJersey(Jersey.jersey_element.chest);
    SetRandomJersey(Jersey.jersey_element.arms);
    SetRandomJersey(Jersey.jersey_element.detail);
  }

  /// <summary>
  /// Runs three checks in order and reports only the first failure; the popup appears only after
  /// the tutorial is finished, but the result is returned either way.
  /// </summary>
  public static bool ValidateName(string name) {
    bool valid = true;
    // Example: "abc" has length 3 and fails here with name_error0; "1abcd" passes the length and
    // character checks but fails the first-letter check with name_error2.
    if (name.Length < 4 || name.Length > 20) {
      valid = false;
      if (Account.Instance.IsTutorialFinished) {
        ShowError(NAME_ERROR0);
      }     
    } else if (!Regex.IsMatch(name, NAME_VALIDATION1)) {
      valid = false;
      if (Account.Instance.IsTutorialFinished) {
        ShowError(NAME_ERROR1);
      }      
    } else if (!Regex.IsMatch(name, NAME_VALIDATION2)) {
      valid = false;
      if (Account.Instance.IsTutorialFinished) {
        ShowError(NAME_ERROR2);
      }
    }
    return valid;
  }

  /// <summary>
  /// Called as the input field changes; the name is validated only when saving.
  /// </summary>
  public void OnTeamNameChanged(string newTeamName) {
    myTeamName = newTeamName;
  }

  public void OnCreateButtonClicked(System.Action onFinished)
  {
    // Serializes the local models; the account keeps its old values until the backend confirms.
    Dictionary<string, object> crest = myCrest.GetCrestInfo();
    Dictionary<string, object> jersey = myJersey.GetJerseyInfo();
    // An invalid name is replaced by the account's name instead of blocking the save.
    string teamName = ValidateName(myTeamName) ? myTeamName : Account.Instance.Name;
    BackendRequests.SetTeamInfo(crest, jersey, teamName, (bool ok, object result) =>
    {
      if (ok)
      {
        // On success the edited models become the account's crest, jersey and team name, and only
        // then does onFinished run.
        Account.Instance.Crest = myCrest;
        Account.Instance.Jersey = myJersey;
        Account.Instance.TeamName = teamName;
        if (onFinished != null) onFinished();
      }
      else
      {
        // On failure an error is shown and onFinished still runs when that error completes, so a
        // pending scene change goes ahead with the account unchanged.
        ErrorHandler.Instance.ServerError(0, null, () => { if (onFinished != null) onFinished(); }, ErrorHandler.auth_type.none);
      }
    });
  }

//------------------------------------------- private methods -------------------------------------------

  private void CreateColorList() {
    // Copies the cached colours in dictionary order; only the count is used later.
    colorList = new List<Color>();
    foreach (KeyValuePair<string, Color> cachedKeyValue in CacheBehaviour.Instance.crestsColorDictionary.Dictionary) {
      colorList.Add(cachedKeyValue.Value);
    }
  }

  private void SetRandomCrestElement(crest_modes type) {
    // Every branch reads from the cached crest catalogue, keyed by part type.
    Dictionary<string, object> crests = (Dictionary<string, object>) CacheBehaviour.Instance.CrestsInfo["crests"];
    switch (type)
    {
      case crest_modes.frameFillingAndPattern:
        List<object> fillings = (List<object>) crests["fillings"];
        List<object> patterns = (List<object>) crests["patterns"];
        List<object> frames = (List<object>) crests["frames"];
        // Filling, pattern and colour ids are drawn with Random.Range on ints, whose upper bound
        // is exclusive.
        int fillingIndex = UnityEngine.Random.Range(1, fillings.Count - 1);
        int patternIndex = UnityEngine.Random.Range(1, patterns.Count - 1);
        string fillingColorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
        string patternColorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
        Dictionary<string, object> fillingInfo = (Dictionary<string, object>) fillings[fillingIndex];
        string fillingId = (string) fillingInfo["id"];
        Crest.CrestElement fillingElement = new Crest.CrestElement(fillingId, fillingColorId, Crest.crest_elements.filling);
        // The frame uses the same index as the filling, matching how
        // LoadFrameFillingAndPatternElements pairs fillings[i] with frames[i], and it always gets
        // DEFAULT_COLOR.
        Dictionary<string, object> frameInfo = (Dictionary<string, object>) frames[fillingIndex];
        string frameId = (string) frameInfo["id"];
        Crest.CrestElement frameElement = new Crest.CrestElement(frameId, DEFAULT_COLOR, Crest.crest_elements.frame);
        Dictionary<string, object> patternInfo = (Dictionary<string, object>) patterns[patternIndex];
        string patternId = (string) patternInfo["id"];
        Crest.CrestElement patternElement = new Crest.CrestElement(patternId, patternColorId, Crest.crest_elements.pattern);
        // The order filling, pattern, frame matches the grid items' MyElements, which
        // SelectCurrentElement compares position by position.
        List<Crest.CrestElement> elements = new List<Crest.CrestElement>();
        elements.Add(fillingElement);
        elements.Add(patternElement);
        elements.Add(frameElement);
        SelectCurrentElement(elements);
        // The palette highlight follows whichever colour tab is open: the pattern colour on the
        // secondary tab, otherwise the filling colour.
        Crest.CrestElement elementToSelect = isSecondaryColorTabSelected ? patternElement : fillingElement;
        SelectCurrentCrestColor(elementToSelect);
        // The model ids are written after the highlights move; the frame keeps its existing colour
        // id.
        myCrest.Filling.Id = fillingId;
        myCrest.Filling.ColorId = fillingColorId;
        myCrest.Pattern.Id = patternId;
        myCrest.Pattern.ColorId = patternColorId;
        myCrest.Frame.Id = frameId;
        visualCrest.SetFilling(fillingElement.Sprite, fillingElement.Color); 
        visualCrest.SetPattern(patternElement.Sprite, patternElement.Color); 
        visualCrest.SetFrame(frameElement.Sprite, frameElement.Color); 
      break;
      case crest_modes.head:
        List<object> heads = (List<object>) crests["heads"];
        // Head, foot and icon indices start at 0, unlike fillings and patterns, which start at 1.
        int index = UnityEngine.Random.Range(0, heads.Count - 1);
        string colorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
        Dictionary<string, object> headInfo = (Dictionary<string, object>) heads[index];
        string headId = (string) headInfo["id"];
        Crest.CrestElement headElement = new Crest.CrestElement(headId, colorId, Crest.crest_elements.head);
        // Moves the grid and palette highlights only if the head grid is the one shown; it then
        // stores the ids and redraws the head.
        SelectCurrentElement(headElement);
        SelectCurrentCrestColor(headElement);
        myCrest.Head.Id = headId;
        myCrest.Head.ColorId = colorId;
        visualCrest.SetHead(headElement.Sprite, headElement.Color); 
      break;
      case crest_modes.foot:
        List<object> feet = (List<object>) crests["feet"];
        index = UnityEngine.Random.Range(0, feet.Count - 1);
        colorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
        Dictionary<string, object> footInfo = (Dictionary<string, object>) feet[index];
        string footId = (string) footInfo["id"];
        Crest.CrestElement footElement = new Crest.CrestElement(footId, colorId, Crest.crest_elements.foot);
        SelectCurrentElement(footElement);
        SelectCurrentCrestColor(footElement);
        myCrest.Foot.Id = footId;
        myCrest.Foot.ColorId = colorId;
        visualCrest.SetFoot(footElement.Sprite, footElement.Color); 
      break;
      case crest_modes.icon:
        List<object> icons = (List<object>) crests["icons"];
        index = UnityEngine.Random.Range(0, icons.Count - 1);
        colorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
        Dictionary<string, object> iconInfo = (Dictionary<string, object>) icons[index];
        string iconId = (string) iconInfo["id"];
        Crest.CrestElement iconElement = new Crest.CrestElement(iconId, colorId, Crest.crest_elements.icon);
        SelectCurrentElement(iconElement);
        SelectCurrentCrestColor(iconElement);
        myCrest.Icon.Id = iconId;
        myCrest.Icon.ColorId = colorId;
        visualCrest.SetIcon(iconElement.Sprite, iconElement.Color); 
      break;
    }
  }
  
  /// <summary>
  /// Draws a random colour id for one jersey part, writes it to the model and redraws that part
  /// using the colour the model resolves from the id.
  /// </summary>
  private void SetRandomJersey(Jersey.jersey_element mode) {
    switch (mode) {
      case Jersey.jersey_element.chest:
      string colorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
      myJersey.Chest.ColorId = colorId;
      visualJersey.ChangeChestColor(myJersey.Chest.Color);
      // The palette highlight moves only if this part is the one being edited.
      SelectCurrentJerseyColor(mode, colorId);
      break;
      case Jersey.jersey_element.arms:
      colorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
      myJersey.Arms.ColorId = colorId;
      visualJersey.ChangeArmsColor(myJersey.Arms.Color);
      SelectCurrentJerseyColor(mode, colorId);
      break;
      case Jersey.jersey_element.detail:
      colorId = UnityEngine.Random.Range(1, colorList.Count - 1).ToString();
      myJersey.Detail.ColorId = colorId;
      visualJersey.ChangeDetailColor(myJersey.Detail.Color);
      SelectCurrentJerseyColor(mode, colorId);
      break;
    }
  }

  /// <summary>
  /// Searches the visible grid for the item whose element ids match the given list position by
  /// position, then moves the highlight to it.
  /// </summary>
  private void SelectCurrentElement(List<Crest.CrestElement> elements)
  {
    // The first element's type identifies the grid, so a triple that starts with a filling matches
    // frameFillingAndPattern; if the type does not match the visible sub-mode, nothing changes.
    Crest.crest_elements type = elements[0].Type;
    if ((currentCrestMode == crest_modes.frameFillingAndPattern && type == Crest.crest_elements.filling)
    || (currentCrestMode == crest_modes.head && type == Crest.crest_elements.head)
    || (currentCrestMode == crest_modes.foot && type == Crest.crest_elements.foot)
    || (currentCrestMode == crest_modes.icon && type == Crest.crest_elements.icon)) {
      int i = 0;
      bool found = false;
      CrestElementBehaviour target = null;
      CrestElementBehaviour currentElement = null;
      while (i < currentCrestElementsList.Count && !found) {
        int j = 0;
        bool allMatch = true;
        currentElement = currentCrestElementsList[i];
        while (j < currentElement.MyElements.Count && !found) {
          // allMatch keeps the running result, and an item is accepted only when the last id still
          // matches; the search stops at the first accepted item.
          allMatch &= currentElement.MyElements[j].Id == elements[j].Id;
          if (allMatch && j == currentElement.MyElements.Count - 1) {
            found = true;
            target = currentElement;
          }
          j++;
        }
        i++;
      }
      ChangeSelection(target);
    }
  }
  
  /// <summary>
  /// Turns off the no-element icon and the previous highlight before highlighting the new item.
  /// </summary>
  private void ChangeSelection(CrestElementBehaviour selectedElement) {
    noCrestElementIcon.ToggleSelection(false);
    if (selectedCrestElement != null) {      
      selectedCrestElement.ToggleSelection(false);
    }
    selectedCrestElement = selectedElement;
    selectedCrestElement.ToggleSelection(true);
  }

  /// <summary>
  /// Switches the highlight to the "no element" icon, clearing any selected element.
  /// </summary>
  private void ChangeSelection() {
    noCrestElementIcon.ToggleSelection(false);
    if (selectedCrestElement != null) {
      selectedCrestElement.ToggleSelection(false);
    }
    selectedCrestElement = null;
    noCrestElementIcon.ToggleSelection(true);
  }

  /// <summary>
  /// Wraps a single element so that head, foot and icon use the same list-based search.
  /// </summary>
  private void SelectCurrentElement(Crest.CrestElement element)
  {
    List<Crest.CrestElement> newList = new List<Crest.CrestElement>();
    newList.Add(element);
    SelectCurrentElement(newList);
  }

  /// <summary>
  /// Moves the palette highlight to the first item whose colour equals the element's colour; the
  /// filling and pattern types both belong to the frameFillingAndPattern sub-mode.
  /// </summary>
  private void SelectCurrentCrestColor(Crest.CrestElement element)
  {
    Crest.crest_elements type = element.Type;
    if ((currentCrestMode == crest_modes.frameFillingAndPattern && (type == Crest.crest_elements.filling || type == Crest.crest_elements.pattern))
    || (currentCrestMode == crest_modes.head && type == Crest.crest_elements.head)
    || (currentCrestMode == crest_modes.foot && type == Crest.crest_elements.foot)
    || (currentCrestMode == crest_modes.icon && type == Crest.crest_elements.icon)) {
      int i = 0;
      bool found = false;
      CrestColorItemBehaviour target = null;
      while (i < currentCrestColorsElementsList.Count && !found) {
        if (element.Color == currentCrestColorsElementsList[i].Color) {
          found = true;
          target = currentCrestColorsElementsList[i];
        }
        i++;
      }
      // The previous colour highlight is turned off before the new one is turned on.
      selectedColorElement.ToggleSelection(false);
      selectedColorElement = target;
      selectedColorElement.ToggleSelection(true);
    }
  }

  /// <summary>
  /// Like SelectCurrentCrestColor, but it matches the palette item by colour id string instead of
  /// by colour, and only when this jersey part is being edited.
  /// </summary>
  private void SelectCurrentJerseyColor(Jersey.jersey_element mode, string colorId)
  {
    if (currentJerseyMode == mode) {
      int i = 0;
      bool found = false;
      CrestColorItemBehaviour target = null;
      while (i < currentJerseyColorsElementsList.Count  && !found) {
        if (colorId.Equals(currentJerseyColorsElementsList[i].ColorId)) {
          found = true;
          target = currentJerseyColorsElementsList[i];
        }
        i++;
      }
      selectedColorElement.ToggleSelection(false);
      selectedColorElement = target;
      selectedColorElement.ToggleSelection(true);
    }
  }

  /// <summary>
  /// Handles a click on a grid item; the first element's type decides which parts of the crest
  /// change.
  /// </summary>
  private void OnCrestElementSelected(CrestElementBehaviour element)
  {
    switch (element.MyElements[0].Type) {
      case Crest.crest_elements.filling:
      // A filling item carries filling, pattern and frame in that order, so its three cached
      // sprites and three ids are applied together; only ids change here, while colours keep their
      // current ids.
      visualCrest.ChangeFrameFillingAndPatternSprite(element.CachedSprites[0], element.CachedSprites[1], element.CachedSprites[2]);
      myCrest.Filling.Id = element.MyElements[0].Id;
      myCrest.Pattern.Id = element.MyElements[1].Id;
      myCrest.Frame.Id = element.MyElements[2].Id;
      break;
      case Crest.crest_elements.head:
      visualCrest.ChangeHeadSprite(element.CachedSprites[0]);
      myCrest.Head.Id = element.MyElements[0].Id;
      break;
      case Crest.crest_elements.foot:
      visualCrest.ChangeFootSprite(element.CachedSprites[0]);
      myCrest.Foot.Id = element.MyElements[0].Id;
      break;
      case Crest.crest_elements.icon:
      visualCrest.ChangeIconSprite(element.CachedSprites[0]);
      myCrest.Icon.Id = element.MyElements[0].Id;
      break;
    }
    // The clicked item receives the highlight and the no-element icon is turned off.
    ChangeSelection(element);
  }

  /// <summary>
  /// Removes a head, foot or icon: its preview is hidden, its id cleared and its colour reset; the
  /// icon is shown only in those three sub-modes, so frameFillingAndPattern has no case.
  /// </summary>
  private void OnNoElementSelected(NoCrestElementBehaviour noElement)
  {
    switch (noElement.Mode)
    {
      case crest_modes.head:
        visualCrest.ToggleHead(false);
        // With a null id, the next grid load selects no item and highlights the no-element icon
        // instead.
        myCrest.Head.Id = null;
        myCrest.Head.ColorId = DEFAULT_COLOR;
        break;
      case crest_modes.foot:
        visualCrest.ToggleFoot(false);
        myCrest.Foot.Id = null;
        myCrest.Foot.ColorId = DEFAULT_COLOR;
        break;
      case crest_modes.icon:
        visualCrest.ToggleIcon(false);
        myCrest.Icon.Id = null;
        myCrest.Icon.ColorId = DEFAULT_COLOR;
        break;
    }
    ChangeSelection();
  }

  /// <summary>
  /// Applies a palette click to the part being edited: in crest mode the sub-mode decides the part,
  /// and the colour tab decides between filling and pattern; in jersey mode currentJerseyMode
  /// decides.
  /// </summary>
  private void OnColorSelected(CrestColorItemBehaviour colorItem)
  {
    if(currentMode == create_mode.crest) {
      switch (currentCrestMode) {
        case crest_modes.frameFillingAndPattern:
          if (!isSecondaryColorTabSelected) {
            // On the primary tab, frame/filling/pattern mode recolours the preview through
            // ChangeFrameFillingColor but stores the id on the filling.
            visualCrest.ChangeFrameFillingColor(colorItem.Color);
            myCrest.Filling.ColorId = colorItem.ColorId;
          } else {
            visualCrest.ChangePatternColor(colorItem.Color);
            myCrest.Pattern.ColorId = colorItem.ColorId;
          }
        break;
        case crest_modes.head:
        visualCrest.ChangeHeadColor(colorItem.Color);
        myCrest.Head.ColorId = colorItem.ColorId;
        break;
        case crest_modes.foot:
        visualCrest.ChangeFootColor(colorItem.Color);
        myCrest.Foot.ColorId = colorItem.ColorId;
        break;
        case crest_modes.icon:
        visualCrest.ChangeIconColor(colorItem.Color);
        myCrest.Icon.ColorId = colorItem.ColorId;
        break;
      }
    } else {
      switch (currentJerseyMode) {
        case Jersey.jersey_element.chest:
          visualJersey.ChangeChestColor(colorItem.Color);
          myJersey.Chest.ColorId = colorItem.ColorId;
        break;
        case Jersey.jersey_element.arms:
          visualJersey.ChangeArmsColor(colorItem.Color);
          myJersey.Arms.ColorId = colorItem.ColorId;
        break;
        case Jersey.jersey_element.detail:
          visualJersey.ChangeDetailColor(colorItem.Color);
          myJersey.Detail.ColorId = colorItem.ColorId;
        break;
      }
    }
    // The highlight moves to the clicked item whatever branch ran.
    selectedColorElement.ToggleSelection(false);
    selectedColorElement = colorItem;
    selectedColorElement.ToggleSelection(true);
  }

// ENVIRONMENT HANDLING -----------------------------------------------------------------------

  private void FirstConfiguration()
  {
    // The order matters: the sub-mode must be set before the palette loads, and the palette starts
    // on the filling colour because the secondary tab was just reset.
    ActivateCrestMode();
    ConfigurateCrestMode(crest_modes.frameFillingAndPattern);
    LoadColorsPalette(create_mode.crest, myCrest.Filling.Color);
  }

  /// <summary>
  /// Shows one panel and hides the other; currentMode must stay in step with the visible panel
  /// because OnColorSelected branches on it.
  /// </summary>
  private void ActivateJerseyMode()
  {
    jerseyMode.SetActive(true);
    crestMode.SetActive(false);
    currentMode = create_mode.jersey;
  }

  private void ActivateCrestMode()
  {
    crestMode.SetActive(true);
    jerseyMode.SetActive(false);
    currentMode = create_mode.crest;
  }

  /// <summary>
  /// Tears down the grid and palette and rebuilds the grid for one sub-mode; the caller must then
  /// load the palette.
  /// </summary>
  private void ConfigurateCrestMode(crest_modes modeToShow)
  {
    if (crestElementGrid.childCount > 0) {
      ClearCrestElementsGrid();
    }
    if (crestElementColorGrid.childCount > 0) {
      // Both palette lists are cleared together, so items from a previous jersey visit are
      // destroyed as well.
      ClearCrestColorElementsGrid();
      ClearJerseyColorElementsGrid();
    }
    // The no-element icon is hidden here and shown again only by the head, foot and icon loaders.
    noCrestElementIcon.Hide();
    // A value of 1 scrolls the element list back to the top.
    crestElementsScroll.verticalNormalizedPosition = 1f;
    switch (modeToShow) {
      case crest_modes.frameFillingAndPattern:
        LoadFrameFillingAndPatternElements();
      break;
      case crest_modes.head:
        LoadHeadElements();
      break;
      case crest_modes.foot:
        LoadFootElements();
      break;
      case crest_modes.icon:
        LoadIconElements();
      break;
    }
    // Each sub-mode opens on the primary colour tab.
    isSecondaryColorTabSelected = false;
    ManageColorTabs();
  }

  private void ConfigurateJerseyMode()
  {
    // Only palette items are rebuilt in jersey mode; there is no jersey element grid.
    if (jerseyElementColorGrid.childCount > 0) {
      ClearCrestColorElementsGrid();
      ClearJerseyColorElementsGrid();
    }
  }

  /// <summary>
  /// Builds one grid item for each frame-and-pattern combination, so 3 frames and 4 patterns give
  /// 12 items; the filling at the same index as the frame goes with that frame.
  /// </summary>
  private void LoadFrameFillingAndPatternElements()
  {
    currentCrestElementsList = new List<CrestElementBehaviour>();
    Dictionary<string, object> crests = (Dictionary<string, object>) CacheBehaviour.Instance.CrestsInfo["crests"];
    List<object> fillings = (List<object>) crests["fillings"];
    List<object> patterns = (List<object>) crests["patterns"];
    List<object> frames = (List<object>) crests["frames"];
    for (int i = 0; i < frames.Count; i++) {
      Dictionary<string, object> fillingInfo = (Dictionary<string, object>) fillings[i];
      string fillingId = (string) fillingInfo["id"];
      Crest.CrestElement fillingElement = new Crest.CrestElement(fillingId, CHOOSE_COLOR, Crest.crest_elements.filling);
      Dictionary<string, object> frameInfo = (Dictionary<string, object>) frames[i];
      string frameId = (string) frameInfo["id"];
      Crest.CrestElement frameElement = new Crest.CrestElement(frameId, DEFAULT_COLOR, Crest.crest_elements.frame);
      for (int j = 0; j < patterns.Count; j++) {
        Dictionary<string, object> patternInfo = (Dictionary<string, object>) patterns[j];
        string patternId = (string) patternInfo["id"];
        Crest.CrestElement patternElement = new Crest.CrestElement(patternId, CHOOSE_COLOR, Crest.crest_elements.pattern);
        List<Crest.CrestElement> elements = new List<Crest.CrestElement>();
        elements.Add(fillingElement);
        elements.Add(patternElement);
        elements.Add(frameElement);
        // The saved design is matched on all three ids; these Equals calls need non-null filling,
        // pattern and frame ids on the model.
        bool isSelected = myCrest.Filling.Id.Equals(elements[0].Id) && myCrest.Pattern.Id.Equals(elements[1].Id) && myCrest.Frame.Id.Equals(elements[2].Id);
        CrestElementBehaviour element = CrestElementBehaviour.InstantiateNew(elements, crestElementGrid, isSelected);
        // Each subscription is removed again in ClearCrestElementsGrid before the item is
        // destroyed.
        element.OnElementSelected += OnCrestElementSelected;
        currentCrestElementsList.Add(element);
        if (isSelected) {
          selectedCrestElement = element;
          selectedCrestElement.ToggleSelection(true);
        }
      }
    }
    currentCrestMode = crest_modes.frameFillingAndPattern;
    isMultipleColorTabActive = true;
    // Label 0 gets CHOOSE_COLOR and label 1 gets DEFAULT_COLOR as the localization parameter,
    // alternating if there are more labels.
    for (int i = 0; i < colorTabsParamLabels.Length; i++) {
      string param = (i + 1) % 2 == 0 ? DEFAULT_COLOR : CHOOSE_COLOR;
      colorTabsParamLabels[i].text = Localization.Instance.Get(COLOR_KEY_PARAM, Localization.StringModifier.TO_UPPER, param);      
    }    
  }

  /// <summary>
  /// Builds one item for each head, highlights the one whose id matches the model, and shows the
  /// no-element option.
  /// </summary>
  private void LoadHeadElements()
  {
    currentCrestElementsList = new List<CrestElementBehaviour>();
    Dictionary<string, object> crests = (Dictionary<string, object>) CacheBehaviour.Instance.CrestsInfo["crests"];
    List<object> heads = (List<object>) crests["heads"];
    noCrestElementIcon.Show(crest_modes.head);
    bool found = false;
    for (int i = 0; i < heads.Count; i++) {
      Dictionary<string, object> headInfo = (Dictionary<string, object>) heads[i];
      string headId = (string) headInfo["id"];
      Crest.CrestElement headElement = new Crest.CrestElement(headId, CHOOSE_COLOR, Crest.crest_elements.head);
      // A null head id, which means no head after OnNoElementSelected, matches no item.
      bool isSelected = myCrest.Head.Id != null && myCrest.Head.Id.Equals(headId);
      CrestElementBehaviour element = CrestElementBehaviour.InstantiateNew(headElement, crestElementGrid, isSelected);
      element.OnElementSelected += OnCrestElementSelected;
      currentCrestElementsList.Add(element);
      if (isSelected) {
        found = true;
        selectedCrestElement = element;
        selectedCrestElement.ToggleSelection(true);
      }
    }
    // When no item matched, the no-element icon takes the highlight.
    noCrestElementIcon.ToggleSelection(!found);    
    currentCrestMode = crest_modes.head;
    isMultipleColorTabActive = false;
    // Only the first tab label is set, because these sub-modes have a single colour tab.
    colorTabsParamLabels[0].text = Localization.Instance.Get(COLOR_KEY, Localization.StringModifier.TO_UPPER);  
  }

  /// <summary>
  /// Same procedure as LoadHeadElements, applied to the feet catalogue and the model's foot.
  /// </summary>
  private void LoadFootElements()
  {
    currentCrestElementsList = new List<CrestElementBehaviour>();
    Dictionary<string, object> crests = (Dictionary<string, object>) CacheBehaviour.Instance.CrestsInfo["crests"];
    List<object> feet = (List<object>) crests["feet"];
    noCrestElementIcon.Show(crest_modes.foot);
    bool found = false;
    for (int i = 0; i < feet.Count; i++) {
      Dictionary<string, object> footInfo = (Dictionary<string, object>) feet[i];
      string footId = (string) footInfo["id"];
      Crest.CrestElement footElement = new Crest.CrestElement(footId, CHOOSE_COLOR, Crest.crest_elements.foot);
      bool isSelected = myCrest.Foot.Id != null && myCrest.Foot.Id.Equals(footId);
      CrestElementBehaviour element = CrestElementBehaviour.InstantiateNew(footElement, crestElementGrid, isSelected);
      element.OnElementSelected += OnCrestElementSelected;
      currentCrestElementsList.Add(element);
      if (isSelected) {
        found = true;
        selectedCrestElement = element;
        selectedCrestElement.ToggleSelection(true);
      }
    }
    noCrestElementIcon.ToggleSelection(!found);
    currentCrestMode = crest_modes.foot;
    isMultipleColorTabActive = false;
    colorTabsParamLabels[0].text = Localization.Instance.Get(COLOR_KEY, Localization.StringModifier.TO_UPPER);  
  }

  /// <summary>
  /// Same procedure as LoadHeadElements, applied to the icons catalogue and the model's icon.
  /// </summary>
  private void LoadIconElements()
  {
    currentCrestElementsList = new List<CrestElementBehaviour>();
    Dictionary<string, object> crests = (Dictionary<string, object>) CacheBehaviour.Instance.CrestsInfo["crests"];
    List<object> icons = (List<object>) crests["icons"];
    noCrestElementIcon.Show(crest_modes.icon);
    bool found = false;
    for (int i = 0; i < icons.Count; i++) {
      Dictionary<string, object> iconInfo = (Dictionary<string, object>) icons[i];
      string iconId = (string) iconInfo["id"];
      Crest.CrestElement iconElement = new Crest.CrestElement(iconId, CHOOSE_COLOR, Crest.crest_elements.icon);
      bool isSelected = myCrest.Icon.Id != null && myCrest.Icon.Id.Equals(iconId);
      CrestElementBehaviour element = CrestElementBehaviour.InstantiateNew(iconElement, crestElementGrid, isSelected);
      element.OnElementSelected += OnCrestElementSelected;
      currentCrestElementsList.Add(element);
      if (isSelected) {
        found = true;
        selectedCrestElement = element;
        selectedCrestElement.ToggleSelection(true);
      }
    }
    noCrestElementIcon.ToggleSelection(!found);
    currentCrestMode = crest_modes.icon;
    isMultipleColorTabActive = false;
    colorTabsParamLabels[0].text = Localization.Instance.Get(COLOR_KEY, Localization.StringModifier.TO_UPPER);  
  }

  /// <summary>
  /// Rebuilds the palette for crest or jersey under its own grid, one item for each cached colour
  /// key, and highlights the item whose colour equals currentColor.
  /// </summary>
  private void LoadColorsPalette(create_mode mode, Color currentColor)
  {
    if (mode == create_mode.crest) {
      // A new list is assigned for the chosen mode only; the other mode's list and items stay as
      // they are.
      currentCrestColorsElementsList = new List<CrestColorItemBehaviour>();
    } else {
      currentJerseyColorsElementsList = new List<CrestColorItemBehaviour>();
    }
    Transform gridTransform = mode == create_mode.crest ? crestElementColorGrid : jerseyElementColorGrid;
    foreach (KeyValuePair<string, Color> cachedKeyValue in CacheBehaviour.Instance.crestsColorDictionary.Dictionary) {
      bool isSelected = currentColor == cachedKeyValue.Value;
      // Items are created from the colour key; their Color and ColorId are later used for matching
      // and for writing to the model.
      CrestColorItemBehaviour element = CrestColorItemBehaviour.InstantiateNew(cachedKeyValue.Key, isSelected, gridTransform); 
      element.OnColorSelected += OnColorSelected;
      if (mode == create_mode.crest) {
        currentCrestColorsElementsList.Add(element);
      } else {
        currentJerseyColorsElementsList.Add(element);
      }
      if (isSelected) {
        selectedColorElement = element;
        selectedColorElement.ToggleSelection(true);
      }
    }
  }

  /// <summary>
  /// Unsubscribes and destroys every grid item; the list itself is not emptied because each loader
  /// assigns a new list right after.
  /// </summary>
  private void ClearCrestElementsGrid()
  {
    for (int i = 0; i < currentCrestElementsList.Count; i++) {
      currentCrestElementsList[i].OnElementSelected -= OnCrestElementSelected;
      Destroy(currentCrestElementsList[i].gameObject);
    }
  }
  
  private void ClearCrestColorElementsGrid()
  {
    // The list is null until LoadColorsPalette first runs in this mode, and it is cleared
    // afterwards so a second call destroys nothing twice.
    if (currentCrestColorsElementsList != null) {
      for (int i = 0; i < currentCrestColorsElementsList.Count; i++) {
        currentCrestColorsElementsList[i].OnColorSelected -= OnColorSelected;
        Destroy(currentCrestColorsElementsList[i].gameObject);
      }
      currentCrestColorsElementsList.Clear();
    }
  }
  
  private void ClearJerseyColorElementsGrid()
  {
    if (currentJerseyColorsElementsList != null) {
      for (int i = 0; i < currentJerseyColorsElementsList.Count; i++) {
        currentJerseyColorsElementsList[i].OnColorSelected -= OnColorSelected;
        Destroy(currentJerseyColorsElementsList[i].gameObject);
      }
      currentJerseyColorsElementsList.Clear();
    }
  }

  /// <summary>
  /// Outside frame/filling/pattern mode only the primary tab is shown, as active; in that mode the
  /// On and Off objects of the two tabs show which tab is selected.
  /// </summary>
  private void ManageColorTabs() {
    if (currentCrestMode != crest_modes.frameFillingAndPattern) {
      colorPaletteSecondaryTabOn.SetActive(false);
      colorPaletteSecondaryTabOff.SetActive(false);
      colorPalettePrimaryTabOn.SetActive(true);
      colorPalettePrimaryTabOff.SetActive(false);
    } else {
      colorPaletteSecondaryTabOn.SetActive(isSecondaryColorTabSelected);
      colorPaletteSecondaryTabOff.SetActive(!isSecondaryColorTabSelected);
      colorPalettePrimaryTabOn.SetActive(!isSecondaryColorTabSelected);
      colorPalettePrimaryTabOff.SetActive(isSecondaryColorTabSelected);
    }
  }

  /// <summary>
  /// Static so that ValidateName can call it; the loading popup is hidden first, then the localized
  /// error is shown.
  /// </summary>
  private static void ShowError(string error) {
    LoadingPopupBehaviour.Instance.Hide(false);
    WarningPopupBehaviour.Instance.ShowError(Localization.Instance.Get(error), false, null, false);
  }
}
