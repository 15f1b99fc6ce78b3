/*
 * Builds a scrollable list of a profile's characters, with items grouped into fixed-capacity
 * containers, a row of class filter buttons and one highlighted selection. UpdateModel first parks
 * the content at a separate y position, then hides and destroys every existing item and container.
 * It then picks the characters (by default, inventory minus team), orders and filters them by the
 * model's class filter, and creates one item per character. It waits until each item has
 * initialized and, while the panel is showing, finished showing, and then restores the content
 * position and resets the scroll value to 0. Each filter setter stores the class in the model and
 * rebuilds through UpdateModel, with buttons deactivated until the rebuild completes.
 */
using System.Collections.Generic;
using LinqTools;
using UnityEngine;

public class BBScrollPanelController : AbstractViewController<BBScrollPanelController.DataModel>
{
    /// <summary>
    /// classFilter and selectedCharacter are read on every rebuild. selectedCharacter only seeds
    /// the panel's selection when an item for that character is created.
    /// </summary>
    public class DataModel : ViewModel
    {
        public UserProfile profile;
        public System.Action<float> scrollChangeAction;
        public UnitConstants.UnitClass classFilter;
        public UserCharacter selectedCharacter;
    }

    /// <summary>
    /// classFilter starts at the enum's default value and selectedCharacter at null, because only
    /// profile and the scroll callback are set here.
    /// </summary>
    public static DataModel CreateDataModel(UserProfile profile, System.Action<float> scrollChangeAction = null)
    {
        return new DataModel
            {
                profile = profile,
                scrollChangeAction = scrollChangeAction
            };
    }

    public new DataModel model { get { return base.model; } }

    [SerializeField] protected tk2dUIScrollableArea _layout;
    [SerializeField] protected GameObject _containerPrefab;
    [SerializeField] protected GameObject _itemPrefab;

    [SerializeField] protected tk2dTextMesh         _classFilterText;
    [SerializeField] protected BBButton             _warriorFilterButton;
    [SerializeField] protected BBButton             _rogueFilterButton;
    [SerializeField] protected BBButton             _rangerFilterButton;
    [SerializeField] protected BBButton             _wizardFilterButton;
    [SerializeField] protected BBButton             _guardianFilterButton;
    [SerializeField] protected BBButton             _noneFilterButton;

    /// <summary>
    /// Containers are kept in creation order, and AddItem only appends to the last one.
    /// _controllers maps each listed character to its item so that selection and clearing can reach
    /// it.
    /// </summary>
    protected System.Collections.Generic.LinkedList<BBReserveItemContainer>                _containers;
    protected System.Collections.Generic.IDictionary<UserCharacter, BBBaseScrollItemController>   _controllers;

    /// <summary>
    /// True limits the list to inventory characters that are not in the team. This class only reads
    /// the flag.
    /// </summary>
    protected bool _reservesOnly = true;

    protected UserCharacter _selectedCharacter;
    /// <summary>
    /// Removes the highlight from the previous item, stores the new value, then highlights the new
    /// item; assigning the same value does nothing. A non-null value needs an entry in
    /// _controllers, because selectedItem is dereferenced without a check.
    /// </summary>
    public virtual UserCharacter selectedCharacter
    {
        get
        {
            return _selectedCharacter;
        }
        set
        {
            if (_selectedCharacter != value)
            {
                if (selectedItem != null)
                {
                    selectedItem.highlighted = false;
                }

                _selectedCharacter = value;

                if (_selectedCharacter != null)
                {
                    selectedItem.highlighted = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns null when nothing is selected or when the selected character has no item, for
    /// example after a clear empties _controllers.
    /// </summary>
    public virtual BBBaseScrollItemController selectedItem
    {
        get
        {
            if (_selectedCharacter != null)
            {
                BBBaseScrollItemController result = null;
                _controllers.TryGetValue(_selectedCharacter, out result);

                return result;
            }

            return null;
        }
    }

    private float _startingYPos;
    private float _hiddenYPos = 3000f;

    protected override System.Collections.IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // Captured once so that each rebuild can return the content here after parking it at
        // _hiddenYPos.
        _startingYPos = _layout.contentContainer.transform.localPosition.y;

        _containers = new System.Collections.Generic.LinkedList<BBReserveItemContainer>();
        _controllers = new System.Collections.Generic.Dictionary<UserCharacter, BBBaseScrollItemController>();

        if (model.scrollChangeAction != null)
        {
            // Subscribes only if an action exists at initialization, so assigning
            // scrollChangeAction later adds no subscription, although UpdateModel still calls it
            // directly.
            _layout.OnScroll += delegate (tk2dUIScrollableArea s)
            {
                model.scrollChangeAction(_layout.Value);
            };
        }
    }

    public virtual void UpdateModel(System.Action<BBScrollPanelController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    private System.Collections.IEnumerator UpdateModelCoroutine(System.Action<BBScrollPanelController> callback = null)
    {
        // The content stays at _hiddenYPos while items are torn down and rebuilt.
        _layout.contentContainer.transform.localPosition = _layout.contentContainer.transform.localPosition.NewY(_hiddenYPos);

        yield return StartCoroutine(ClearReservesCoroutine());

        // Example: inventory A power 50, B 80, C 30 with team {B} gives A, C in reserve mode, or
        // B, A, C otherwise.
        IEnumerable<UserCharacter> characters = _reservesOnly ?
            model.profile.characterInventory.Values.Except(model.profile.characterTeam.Values).OrderByDescending(delegate(UserCharacter c) { return c.power; }) :
            model.profile.characterInventory.Values.OrderByDescending(delegate(UserCharacter c) { return c.power; });

        // Button availability comes from the unfiltered set, so choosing one class never disables
        // the buttons for the other classes.
        UpdateFilterBar(characters);

        _classFilterText.text = LocalizationManager.instance.Get(UnitConstants.GetClassName(model.classFilter));

        ICollection<UserCharacter> filteredReserveCharacters;
        // With no filter, evolvable characters come first and each group is sorted by descending
        // power. Example: A 50 evolvable, B 80, C 60 gives A, B, C.
        if (model.classFilter == UnitConstants.UnitClass.None)
        {
            ICollection<UserCharacter> tempReserveCharacters = characters
                .Where(delegate (UserCharacter c) { return !c.IsEvolvable(model.profile); })
                .OrderByDescending(delegate (UserCharacter c) { return c.power; })
                .ToList();

            ICollection<UserCharacter> evolvableReserveCharacters = characters
                .Where(delegate (UserCharacter c) { return c.IsEvolvable(model.profile); })
                .OrderByDescending(delegate (UserCharacter c) { return c.power; })
                .ToList();

            filteredReserveCharacters = evolvableReserveCharacters.Concat(tempReserveCharacters).ToList();
        }
        else
        {
            filteredReserveCharacters = characters
                .Where(delegate (UserCharacter c) { return c.characterDM.UnitClass == model.classFilter; })
                .ToList();

            // A filter that matches nothing shows every character instead of an empty list, while
            // classFilter and its label keep the chosen class.
            if (filteredReserveCharacters.Count == 0)
            {
                filteredReserveCharacters = characters.ToList();
            }
        }

        // Counts items whose initialization has completed, plus their show when the panel is
        // Showing or Shown. The loop below waits for this count to reach the list size, so an item
        // that never calls back stalls the rebuild.
        int readyCount = 0;
        if (filteredReserveCharacters.Count > 0)
        {
            foreach (UserCharacter character in filteredReserveCharacters)
            {
                AddItem(character, delegate (BBBaseScrollItemController controller)
                {
                    AddView(controller);

                    // Restores a preselected character by writing the backing field directly, so
                    // no highlight is changed here.
                    if (model.selectedCharacter == controller.model.character)
                    {
                        _selectedCharacter = controller.model.character;
                    }

                    if ((state & (ViewState.Showing | ViewState.Shown)) != 0)
                    {
                        controller.Show
                            (
                                delegate
                                {
                                    readyCount++;
                                },
                                true
                            );
                    }
                    else
                    {
                        readyCount++;
                    }
                });
            }
        }

        while (readyCount < filteredReserveCharacters.Count)
        {
            yield return null;
        }

        _layout.contentContainer.transform.localPosition = _layout.contentContainer.transform.localPosition.NewY(_startingYPos);

        // The scroll value is reset to 0 on every rebuild, and the callback is told so explicitly
        // because assigning Value may not raise OnScroll.
        _layout.Value = 0;
        if (model.scrollChangeAction != null)
        {
            model.scrollChangeAction(0);
        }

        if (callback != null)
        {
            callback(this);
        }
    }

    /// <summary>
    /// Hides each item with animation and removes its view as each hide completes. It waits until
    /// all items have reported, then empties _controllers and removes and destroys every container.
    /// Entries must stay in _controllers until the wait ends, because the loop compares against its
    /// count.
    /// </summary>
    protected System.Collections.IEnumerator ClearReservesCoroutine()
    {
        int hiddenCount = 0;
        if (_controllers.Count > 0)
        {
            foreach (BBBaseScrollItemController controller in _controllers.Values)
            {
                controller.Hide(delegate (AbstractViewController<BBBaseScrollItemController.DataModel> c)
                {
                    RemoveView(c);
                    hiddenCount++;
                },
                true);
            }
        }

        while (hiddenCount < _controllers.Values.Count)
        {
            yield return null;
        }

        _controllers.Clear();

        if (_containers.Count > 0)
        {
            foreach (BBReserveItemContainer container in _containers)
            {
                _layout.ContentLayoutContainer.RemoveLayout(container.layout);
                GameObject.Destroy(container.gameObject);
            }
        }

        _containers.Clear();
    }

    /// <summary>
    /// Counts characters per class and enables each class button only when that class has at least
    /// one character. The none button is enabled when any of the five listed classes is present.
    /// Example: two warriors and one wizard enable Warrior, Wizard and None only. Buttons left
    /// unassigned are skipped.
    /// </summary>
    protected void UpdateFilterBar(IEnumerable<UserCharacter> characters)
    {
        var counts = characters
            .GroupBy(delegate (UserCharacter c) { return c.characterDM.UnitClass; })
            .Select(delegate (IGrouping<UnitConstants.UnitClass, UserCharacter> g) { return new { unitClass = g.Key, count = g.Count() }; });

        int warriorCount = 0;
        int rogueCount = 0;
        int rangerCount = 0;
        int wizardCount = 0;
        int guardianCount = 0;

        foreach (var count in counts)
        {
            switch (count.unitClass)
            {
            case UnitConstants.UnitClass.Warrior:
                warriorCount = count.count;
                break;
            case UnitConstants.UnitClass.Rogue:
                rogueCount = count.count;
                break;
            case UnitConstants.UnitClass.Ranger:
                rangerCount = count.count;
                break;
            case UnitConstants.UnitClass.Wizard:
                wizardCount = count.count;
                break;
            case UnitConstants.UnitClass.Guardian:
                guardianCount = count.count;
                break;
            }
        }

        if (_warriorFilterButton != null)
        {
            SetButtonEnabled(_warriorFilterButton, warriorCount > 0);
        }
        if (_rogueFilterButton != null)
        {
            SetButtonEnabled(_rogueFilterButton, rogueCount > 0);
        }
        if (_rangerFilterButton != null)
        {
            SetButtonEnabled(_rangerFilterButton, rangerCount > 0);
        }
        if (_wizardFilterButton != null)
        {
            SetButtonEnabled(_wizardFilterButton, wizardCount > 0);
        }
        if (_guardianFilterButton != null)
        {
            SetButtonEnabled(_guardianFilterButton, guardianCount > 0);
        }
        if (_noneFilterButton != null)
        {
            SetButtonEnabled(_noneFilterButton, (warriorCount + rogueCount + rangerCount + wizardCount + guardianCount) > 0);
        }
    }

    protected virtual void AddItem(UserCharacter character, System.Action<BBBaseScrollItemController> callback = null)
    {
        // A new container is created when there is none or the last one is full, so items fill
        // containers in order. With capacity 3, the fourth item starts a second container.
        if (((_containers.Last == null) || (_containers.Last.Value.count >= _containers.Last.Value.capacity)))
        {
            GameObject containerObject = GameObject.Instantiate(_containerPrefab) as GameObject;

            BBReserveItemContainer container = containerObject.GetComponent<BBReserveItemContainer>();
            _layout.ContentLayoutContainer.AddLayout(container.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
            container.transform.localPosition = container.transform.localPosition.NewZ(0f);

            _containers.AddLast(container);
        }

        GameObject itemObject = GameObject.Instantiate(_itemPrefab) as GameObject;

        BBScrollItemController controller = itemObject.GetComponent<BBScrollItemController>();
        _containers.Last.Value.AddItem(controller);
        controller.transform.localPosition = controller.transform.localPosition.NewZ(0f);

        // Assigning by key means a character that is already present replaces its earlier entry
        // rather than adding a second one.
        _controllers[character] = controller;

        controller.Initialize
            (
                BBScrollItemController.CreateDataModel
                    (
                        model.profile,
                        character,
                        delegate (BBBaseScrollItemController c)
                        {
                            // The item's selection action goes through the selectedCharacter
                            // setter, which moves the highlight to this item.
                            selectedCharacter = c.model.character;
                        }
                    ),
                delegate (AbstractViewController<BBBaseScrollItemController.DataModel> r)
                {
                    if (callback != null)
                    {
                        callback(controller);
                    }
                }
            );
    }

    /// <summary>
    /// Buttons are deactivated for the whole rebuild and reactivated only in UpdateModel's
    /// completion callback, so they stay inactive until the new list is complete.
    /// </summary>
    private void SetFilter(UnitConstants.UnitClass filter, System.Action callback)
    {
        model.classFilter = filter;
        DesactivateButtons();
        UpdateModel(delegate (BBScrollPanelController c)
        {
            ActivateButtons();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Each parameterless setter calls its Async counterpart with no completion callback.
    /// </summary>
    public void SetNoneFilter()
    {
        SetNoneFilterAsync();
    }

    public void SetNoneFilterAsync(System.Action callback = null)
    {
        SetFilter(UnitConstants.UnitClass.None, callback);
    }

    public void SetWarriorFilter()
    {
        SetWarriorFilterAsync();
    }

    public void SetWarriorFilterAsync(System.Action callback = null)
    {
        SetFilter(UnitConstants.UnitClass.Warrior, callback);
    }

    public void SetWizardFilter()
    {
        SetWizardFilterAsync();
    }

    public void SetWizardFilterAsync(System.Action callback = null)
    {
        SetFilter(UnitConstants.UnitClass.Wizard, callback);
    }

    public void SetRangerFilter()
    {
        SetRangerFilterAsync();
    }

    public void SetRangerFilterAsync(System.Action callback = null)
    {
        SetFilter(UnitConstants.UnitClass.Ranger, callback);
    }

    public void SetRogueFilter()
    {
        SetRogueFilterAsync();
    }

    public void SetRogueFilterAsync(System.Action callback = null)
    {
        SetFilter(UnitConstants.UnitClass.Rogue, callback);
    }

    public void SetGuardianFilter()
    {
        SetGuardianFilterAsync();
    }

    public void SetGuardianFilterAsync(System.Action callback = null)
    {
        SetFilter(UnitConstants.UnitClass.Guardian, callback);
    }
}
