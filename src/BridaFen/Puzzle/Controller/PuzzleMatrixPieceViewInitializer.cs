/*
 * Once the piece pool reports ready, this borrows one piece and gives its view this object's piece
 * definitions and the explosion pool. It then shows that piece as each BBPieceType in turn,
 * pausing between types. Finally it waits, returns the piece to the pool and removes itself.
 */
using System;
using System.Collections;

using UnityEngine;

using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.View;

namespace BridaFen.Puzzle.Controller
{
    public class PuzzleMatrixPieceViewInitializer : MonoBehaviour
    {
        [SerializeField] private GameObjectSyncPool _pool = null;
        [SerializeField] private GameObjectSyncPool _refExplosionPool = null;

        private Array pieceTypes = null;

        private void Start()
        {
            pieceTypes = Enum.GetValues(typeof(BBPieceType));
            StartCoroutine(waitForPool());
        }

        private IEnumerator waitForPool()
        {
            while (!_pool.IsReady)
                yield return CommonWaitForSeconds.waitZero;

            PieceViewDefinition def = gameObject.FindComponent<PieceViewDefinition>();
            GameObject piece = _pool.GetObject();
            PieceActiveModel model = piece.FindComponent<PieceActiveModel>();
            PieceActiveView view = piece.FindComponent<PieceActiveView>();

            view.Dictionary = def;
            view.ExplosionPool = _refExplosionPool;

            view.Show();

            // Before each type, the model is reset, its grid and temporary positions are set to
            // -1, and the piece is moved to 3000 on every axis.
            foreach (BBPieceType type in pieceTypes)
            {
                model.Reset();
                model.SetPosition(-1, -1);
                model.SetTemporaryPosition(-1, -1);
                model.Type = type;
                piece.transform.position = new Vector3(3000, 3000, 3000);
                view.Show();


                yield return CommonWaitForSeconds.waitPointOne;
            }

            yield return CommonWaitForSeconds.waitOne;

            _pool.ReturnObject(piece);

            // Destroy(this) removes only this component; the GameObject stays.
            Destroy(this);
        }
    }
}
