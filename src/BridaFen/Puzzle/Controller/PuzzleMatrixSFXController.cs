/*
 * Plays sound effects for one puzzle board: a move sound that depends on whether the move makes a
 * match, and a match sound chosen by the current combo count. The combo subscription is made in
 * Awake, so _combo must be assigned before then. The model subscription waits for onModelSet, so
 * no move sounds play until a model is set.
 */
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using UnityEngine;
using BridaFen.Puzzle.DataGeneration;

namespace BridaFen.Puzzle.Controller
{
    public class PuzzleMatrixSFXController : BaseMC<PuzzleMatrixModel>
    {
        [SerializeField] private ComboController _combo = null;
        protected override void Awake()
        {
            base.Awake();
            _combo.Notifier.Subscribe(onComboNotify);
        }

        protected override void onModelSet()
        {
            myModel.Notifier.Subscribe(onNotify);
        }

        private void onNotify(PuzzleNotificationObject notification)
        {
            switch (notification.Type)
            {
                case PuzzleNotificationType.PieceMoved:
                    if (notification.MoveResultsInMatch)
                        AudioController.PlaySFX(SFXClipType.Combo);
                    else
                        AudioController.PlaySFX(SFXClipType.SwipePiece);
                    break;
            }
        }

        private void onComboNotify(ComboNotificationObject notification)
        {
            switch (notification.Type)
            {
                case ComboNotificationType.CurrentComboChanged:
                    // Counts 1 to 4 each have their own clip. Any other value, 5 and above as well
                    // as 0 or below, plays BasicMatch5.
                    if (_combo.CurrentCombo == 1)
                        AudioController.PlaySFX(SFXClipType.BasicMatch1);
                    else if (_combo.CurrentCombo == 2)
                        AudioController.PlaySFX(SFXClipType.BasicMatch2);
                    else if (_combo.CurrentCombo == 3)
                        AudioController.PlaySFX(SFXClipType.BasicMatch3);
                    else if (_combo.CurrentCombo == 4)
                        AudioController.PlaySFX(SFXClipType.BasicMatch4);
                    else
                        AudioController.PlaySFX(SFXClipType.BasicMatch5);
                    break;
            }
        }
    }
}
