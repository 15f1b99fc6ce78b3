/*
 * Drives one character tile in the deck or reserve scroll. It shows a portrait with boosts and a
 * NEW badge, forwards clicks, and hit-tests drags and drops with a forward raycast. Drag reports
 * the tile under it through collisionAction, and Drop reports the dragged tile and its target
 * through dropAction. Each check tints the background, green for reserve tiles and red for team
 * members, and then tweens it back to white. Initialization waits for the portrait to finish
 * before the first UpdateModel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BridaFen.Common.Singleton;
using BridaFen.Common;

using GameDataModel.Models;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BBDeckItemController : BBBaseScrollItemController
{
    /// <summary>
    /// Chooses the drag tint: Reserve tiles turn green, and all other tiles turn red.
    /// </summary>
    public enum CharacterMode
    {
        TeamMember = 0,
        Reserve = 1
    }

    #region DataModel
    public class DataModel : BBBaseScrollItemController.DataModel
    {
        public CharacterMode characterMode;
        public Action<BBDeckItemController> collisionAction;
        public Action<BBDeckItemController , BBDeckItemController > dropAction;
        public ICollection<GameBoostModel> boosts;
    }

    public static BBDeckItemController.DataModel CreateDataModel(UserProfile profile, UserCharacter character, CharacterMode characterMode, Action<BBBaseScrollItemController> clickedAction = null, Action<BBDeckItemController> collisionAction = null, Action<BBDeckItemController , BBDeckItemController > dropAction = null, ICollection<GameBoostModel> boosts = null)
    {
        return new BBDeckItemController.DataModel
        {
            profile = profile,
            character = character,
            characterMode = characterMode,
            clickedAction = clickedAction,
            collisionAction = collisionAction,
            dropAction = dropAction,
            boosts = boosts
        };
    }

    public new BBDeckItemController.DataModel model
    {
        get
        {
            return base.model as BBDeckItemController.DataModel;
        }
    }
    #endregion

    #region serialized members
    [SerializeField]
    private BBButtonGroupHandler _buttonGroup;
    [SerializeField]
    private BBCharacterPortraitController _portrait;
    [SerializeField]
    private tk2dSlicedSprite _background;
    [SerializeField]
    private GameObject _newBadge;
    #endregion

    public BBButtonGroupHandler ButtonGroup
    {
        set { _buttonGroup = value; }
    }
    
    public bool highlighted
    {
        get
        {
            return _portrait.highlighted;
        }
        set
        {
            _portrait.highlighted = value;
        }
    }

    #region drag members & methods
    private bool _isCollided = false;
    /// <summary>
    /// -1 is Unity's all-layers mask. SetRayCastCollision(true) narrows the raycast to the "BBHud"
    /// layer alone, for example 1 &lt;&lt; 8 = 256 if that layer's index were 8.
    /// </summary>
    private int _raycastLayer = -1;

    public void Glow()
    {
        _portrait.Glow();
    }

    public void SetRayCastCollision(bool active)
    {
        if (active)
        {
            _raycastLayer = 1 << LayerMask.NameToLayer("BBHud");
        }
        else
        {
            _raycastLayer = -1;
        }
    }
    
    /// <summary>
    /// Each assignment starts a new colliding coroutine, including assignments of false.
    /// </summary>
    public bool IsCollided
    {
        get
        {
            return _isCollided;
        }
        set
        {
            _isCollided = value;
            StartCoroutine(colliding());
        }
    }

    /// <summary>
    /// While the flag is set, the tile is tinted and the coroutine waits one frame, then resets the
    /// flag; that reset starts a second coroutine, which skips the loop. Both end by starting the
    /// fade, and selectedForSwap takes the flag's value at that moment.
    /// </summary>
    private IEnumerator colliding()
    {
        while (_isCollided)
        {
            if (model.characterMode == CharacterMode.Reserve)
            {
                BGColor = Color.green;
            }
            else
            {
                BGColor = Color.red;
            }
            yield return new WaitForEndOfFrame();
            IsCollided = false;
        }
        StartAnimation();
        _portrait.selectedForSwap = _isCollided;
    }

    public Color BGColor
    {
        get
        {
            return _background.color;
        }
        set
        {
            _background.color = value;
        }
    }

    /// <summary>
    /// HOTween finds the BGColor property by its name string, so renaming that property breaks the
    /// two-second fade to white.
    /// </summary>
    public void StartAnimation()
    {
        TweenParms targetColor = new TweenParms();
        targetColor.Prop("BGColor", Color.white).OnComplete(OnAnimationEnd);
        HOTween.To(this, 2f, targetColor);
    }

    private void OnAnimationEnd()
    {

    }

    #endregion

    #region logical

    /// <summary>
    /// The BBButton on this object is registered with the button group only if a group was assigned
    /// before initialization, through the inspector or the ButtonGroup setter.
    /// </summary>
    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        if (_buttonGroup != null)
            _buttonGroup.AddHandler(GetComponent<BBButton>());

        bool portraitDone = false;
        _portrait.Initialize(BBCharacterPortraitController.CreateDataModel(model.profile), () =>
        {
            AddView(_portrait);
            portraitDone = true;
        });
        while (!portraitDone)
            yield return null;

        bool done = false;
        UpdateModel((c) =>
        {
            done = true;
        });
        while (!done)
            yield return null;

        highlighted = false; // at first, we don't want to highlight any items until the user clicks a tile
    }

    /// <summary>
    /// The portrait is refreshed asynchronously and the callback receives this tile when it
    /// finishes, while the NEW badge is set right away from the character's isNewCharacter flag.
    /// </summary>
    public void UpdateModel(Action<BBDeckItemController> callback = null)
    {
        _portrait.model.character = null; // reset portrait to avoid checking when updating the model
        _portrait.model.character = model.character;
        _portrait.model.boosts = model.boosts;
        _portrait.UpdateModel(c =>
        {
            if (callback != null)
                callback(this);
        });
        if (_newBadge != null)
        {
            _newBadge.SetActive(model.character.isNewCharacter);
        }
    }

    /// <summary>
    /// clickedAction runs first. A new character then has its flag cleared and the tile is redrawn
    /// before the server is told; if the server reports an error and the GameObject still exists,
    /// the tile is redrawn again.
    /// </summary>
    public void Click()
    {
        if (model != null && model.clickedAction != null)
            model.clickedAction(this);
        if (model.character.isNewCharacter)
        {
            // Turn off NEW badge, character is no longer new
            model.character.isNewCharacter = false;
            UpdateModel(null);
            // Hit endpoint to update database
            SessionManager.instance.MarkAsOld(model.character.id, delegate (RestResponse response)
            {
                if (response.Error != null && this.gameObject != null)
                {
                    UpdateModel();
                }
            });
        }
    }

    public void Drag()
    {
        if (model.characterMode == CharacterMode.Reserve)
        {
            _background.color = Color.green;
        }
        else
        {
            _background.color = Color.red;
        }
        checkCollision(false);
    }

    public void Drop()
    {
        checkCollision(true);
    }

    /// <summary>
    /// Casts a ray along the tile's forward axis, up to 1e8 units, using _raycastLayer. A drop
    /// calls dropAction only when another tile is hit. A drag calls collisionAction even when
    /// nothing is hit, passing null. The fade back to white starts in every case.
    /// </summary>
    public void checkCollision(bool drop)
    {
        RaycastHit raycastHit;
        bool raycastResult = false;
        raycastResult = Physics.Raycast(transform.position, transform.forward, out raycastHit, 100000000f, _raycastLayer);
        BBDeckItemController other = null;
        if (raycastResult)
        {
            other = raycastHit.transform.GetComponent<BBDeckItemController>();
        }
        if (model != null)
        {
            if (drop && model.dropAction != null && other != null)
            {
                if (this != other)
                    model.dropAction(this, other);
            }
            else if (!drop && model.collisionAction != null)
            {
                model.collisionAction(other);
            }
        }
        StartAnimation();
    }
    #endregion
}
