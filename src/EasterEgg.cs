/*
 * Reveals a hidden on/off toggle for the puzzle intro animation, either after enough clicks on a
 * hidden button or at startup once a setting is stored. Opening the section paints the buttons
 * from the stored PlayerPrefs value and writes that value back. From then on, Awake opens the
 * section on every later load.
 */
using UnityEngine;

public class EasterEgg : MonoBehaviour
{
    [SerializeField]
    private GameObject _hiddenButton;

    [SerializeField]
    private GameObject _introAnimationTitle;

    [SerializeField]
    private GameObject _introButtonsContainer;

    [SerializeField]
    private tk2dSprite[] _introAnimationBtns;

    private int _easterCount = 0;
    /// <summary>
    /// With 20, the twentieth ClickingEaster call opens the section, and each further call reopens
    /// it.
    /// </summary>
    private int _easterTotalCount = 20;

    void Awake()
    {
        if (PlayerPrefs.HasKey("PUZZLE_INTRO"))
        {
            enableEasterEggSection();
        }
    }

    public void ClickingEaster()
    {
        _easterCount++;
        if (_easterTotalCount <= _easterCount)
        {
            enableEasterEggSection();
        }
    }

    private void enableEasterEggSection()
    {
        _introButtonsContainer.SetActive(true);
        _hiddenButton.SetActive(false);
        _introAnimationTitle.SetActive(true);
        // Index 0 is the Off button and index 1 the On button, so the array needs at least two
        // entries.
        _introAnimationBtns[0].gameObject.SetActive(true);
        _introAnimationBtns[1].gameObject.SetActive(true);

        bool introValue = false;
        if (PlayerPrefs.HasKey("PUZZLE_INTRO"))
        {
            // Any stored value above zero counts as enabled; a missing key means disabled.
            introValue = PlayerPrefs.GetInt("PUZZLE_INTRO") > 0 ? true : false;
        }
        puzzleIntroAnimation(introValue);
    }

    public void EnablePuzzleIntroAnimation()
    {
        puzzleIntroAnimation(true);
    }

    public void DisablePuzzleIntroAnimation()
    {
        puzzleIntroAnimation(false);
    }

    private void puzzleIntroAnimation(bool enable)
    {
        if (enable)
        {
            _introAnimationBtns[1].SetSprite("settings_buttonOn_active");
            _introAnimationBtns[0].SetSprite("settings_buttonOff_disable");
        }
        else
        {
            _introAnimationBtns[1].SetSprite("settings_buttonOn_disable");
            _introAnimationBtns[0].SetSprite("settings_buttonOff_active");
        }
        if (!PlayerPrefs.HasKey("PUZZLE_INTRO"))
        {
            PlayerPrefs.SetInt("PUZZLE_INTRO", 0);
        }
        if (enable)
        {
            PlayerPrefs.SetInt("PUZZLE_INTRO", 1);
        }
        else
        {
            PlayerPrefs.SetInt("PUZZLE_INTRO", 0);
        }
    }
}
