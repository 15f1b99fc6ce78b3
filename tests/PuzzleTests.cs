/*
 * Drives the puzzle board through tests of matching, chain reactions, turn and move counting, and
 * move rules. BuildBoard wires the model, view, board controller, turn controller and notifiers
 * under an inactive object, activates it, then seats a single player and records every controller
 * notification in Board.Events. Lay fills the board with known pieces and makes stones the only
 * drop type, so refills never add matches or score. Each board test starts the game, waits for the
 * seat's token to go active, moves through the seat's Controls, then uses the turn and steps the
 * engine until the chain reaction finishes before checking stats and board contents.
 */
using System.Collections.Generic;
using System.Linq;
using BridaFen.Puzzle.Controller;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.View;
using GameDataModel;
using GameDataModel.EnumTypes;
using Game.Start;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    // The puzzle board. PuzzleMatrixController owns the board model and hands turns out
    // through its TurnController; a player seat gets a TurnObject as its token and controls.
    public class PuzzleTests
    {
        /// <summary>
        /// Short aliases keep the layouts passed to Lay readable; S, the stone, is also the filler
        /// for unlisted cells and the only drop type.
        /// </summary>
        const BBPieceType W = BBPieceType.TokenWarrior;
        const BBPieceType Z = BBPieceType.TokenWizard;
        const BBPieceType S = BBPieceType.StoneTokenGuardian;

        // The seat of a player at the board, as the input controllers are: the turn controller
        // gives it its token and the controls its moves go through.
        internal sealed class Seat : ITurnPlayer
        {
            /// <summary>
            /// Filled in when RegisterPlayer seats this player; Board.Token casts it to TurnObject.
            /// </summary>
            public ITurnObject Token { get; set; }
            /// <summary>
            /// Every test move goes through these controls rather than the model directly, so the
            /// turn's move and turn limits apply to it.
            /// </summary>
            public IPuzzleMoveControl Controls { get; set; }
        }

        /// <summary>
        /// Handles to one wired puzzle scene plus the log of controller notifications, filled by
        /// TakeSeat's subscription and cleared by EndTurnAndChain before each wait.
        /// </summary>
        internal sealed class Board
        {
            public PuzzleMatrixModel Model;
            public PuzzleMatrixController Controller;
            public TurnController Turn;
            public readonly Seat Player = new Seat();
            public readonly List<PuzzleMatrixControllerNotificationType> Events = new List<PuzzleMatrixControllerNotificationType>();

            /// <summary>
            /// Throws InvalidCastException if the token is some other ITurnObject, and gives null
            /// before RegisterPlayer has set it.
            /// </summary>
            public TurnObject Token { get { return (TurnObject)Player.Token; } }

            /// <summary>
            /// Tells only whether a type was raised at least once since Events was last cleared,
            /// not how often.
            /// </summary>
            public bool Raised(PuzzleMatrixControllerNotificationType type)
            {
                return Events.Contains(type);
            }
        }

        /// <summary>
        /// Shared helper whose engine reset and saved-data removal bracket every test here.
        /// </summary>
        readonly GameDataTests data = new GameDataTests();

        [SetUp]
        public void ResetEngine()
        {
            data.ResetEngine();
        }

        [TearDown]
        public void RemoveSavedData()
        {
            data.RemoveSavedData();
        }

        // The puzzle scene as the editor wires it: the controller and its turn controller share the
        // board model and view, each with its notifier set; one player seat takes the first turn.
        internal static Board BuildBoard()
        {
            var root = new GameObject("puzzle");
            // Components added to an inactive object run their Awake and OnEnable only on
            // activation, so every field set below is in place by then.
            root.SetActive(false);
            Board board = WireBoard(root);
            root.SetActive(true);
            TakeSeat(board);
            return board;
        }

        // The board's parts on the given object, still to be activated.
        internal static Board WireBoard(GameObject root)
        {
            var board = new Board();
            board.Model = new GameObject("board").AddComponent<PuzzleMatrixModel>();
            // A 6 by 6 board: the deal test's loop bounds, the wrap to column 5 and the six-column
            // bottom-row scan all rely on this size.
            board.Model.Initialize(6, 6, true);

            var viewObject = new GameObject("view");
            // The view object is never activated, so the view exists for both controllers to
            // reference without running.
            viewObject.SetActive(false);
            var view = viewObject.AddComponent<PuzzleMatrixView>();

            var controllerNotifier = root.AddComponent<PuzzleMatrixControllerEventNotifier>();
            var turnNotifier = root.AddComponent<TurnControllerEventNotifier>();
            board.Controller = root.AddComponent<PuzzleMatrixController>();
            board.Turn = root.AddComponent<TurnController>();
            // Boot.Set assigns each named field; the board controller and turn controller get the
            // same model and view, so both act on one board.
            Boot.Set(board.Controller, "myModel", board.Model);
            Boot.Set(board.Controller, "myView", view);
            Boot.Set(board.Controller, "_notifier", controllerNotifier);
            Boot.Set(board.Controller, "_turn", board.Turn);
            Boot.Set(board.Controller, "_timeBetweenExplosionsCombo", new[] { 0.1f, 0.2f });
            Boot.Set(board.Turn, "myModel", board.Model);
            Boot.Set(board.Turn, "myView", view);
            Boot.Set(board.Turn, "_controller", board.Controller);
            Boot.Set(board.Turn, "_notifier", turnNotifier);
            return board;
        }

        // Once the board runs: the player takes its seat and the board's notifications are recorded.
        internal static void TakeSeat(Board board)
        {
            // Registers the single seat; the helpers then read Player.Token and Player.Controls,
            // which this registration fills in.
            board.Turn.RegisterPlayer(board.Player, true);
            // Only each notification's type is kept, appended in the order raised.
            board.Controller.Notifier.Subscribe(n => board.Events.Add(n.Type));
        }

        // Rows are listed from the bottom row (row 0) up; cells not given are stones, which never
        // match. Stones are also all that drops in, so refills make no matches of their own.
        internal static void Lay(PuzzleMatrixModel model, params BBPieceType[][] rows)
        {
            // Cells beyond the given arrays become stones, so Lay(model) with no rows makes an
            // all-stone board. Example: rows {W, W, S} and {S, S, W} make (0,0), (0,1) and (1,2)
            // warriors and every other cell a stone.
            model.ExecuteOnEveryPiece((piece, row, col) =>
                piece.Type = row < rows.Length && col < rows[row].Length ? rows[row][col] : S);
            // Clearing first leaves the stone, weight 1, as the only drop type.
            model.ClearDropTypeSet();
            model.AddDropType(new PieceDropModel(S, 1f));
        }

        static BBPieceType TypeAt(PuzzleMatrixModel model, int row, int col)
        {
            return PieceAt(model, row, col).Type;
        }

        /// <summary>
        /// Scans every cell for the given position, leaving null if none has it; tests keep the
        /// returned piece object to follow it as it moves.
        /// </summary>
        static PieceActiveModel PieceAt(PuzzleMatrixModel model, int row, int col)
        {
            PieceActiveModel found = null;
            model.ExecuteOnEveryPiece((piece, r, c) => { if (r == row && c == col) found = piece; });
            return found;
        }

        /// <summary>
        /// Types come in the order ExecuteOnEveryPiece visits cells, so only order-free checks are
        /// made on this list.
        /// </summary>
        static List<BBPieceType> AllTypes(PuzzleMatrixModel model)
        {
            var types = new List<BBPieceType>();
            model.ExecuteOnEveryPiece((piece, r, c) => types.Add(piece.Type));
            return types;
        }

        internal static void StartPlayerTurn(Board board)
        {
            board.Controller.StartGame();
            // Fails the test if the token has not become active within the limit passed to
            // StepUntil.
            Assert.That(Engine.StepUntil(() => board.Token.State == TurnState.Active, 2f), Is.True);
        }

        internal static void Move(Board board, int originRow, int originCol, int targetRow, int targetCol)
        {
            // Both the request and its execution must succeed, so a refused move fails the test
            // here rather than at a later check.
            Assert.That(board.Player.Controls.RequestMovePiece(originRow, originCol, targetRow, targetCol), Is.True);
            Assert.That(board.Player.Controls.ExecuteOneMovement(), Is.True);
        }

        internal static void EndTurnAndChain(Board board)
        {
            // Cleared first so the wait sees this turn's chain reaction finishing, not one
            // recorded earlier.
            board.Events.Clear();
            board.Player.Token.UseTurn();
            Assert.That(Engine.StepUntil(() => board.Raised(PuzzleMatrixControllerNotificationType.GameChainReactionFinished), 10f), Is.True);
        }

        [Test]
        public void PuzzleTestCasePassesThroughSharpUnit()
        {
            // Runs the SharpUnit puzzle case directly and expects exactly one test with no
            // failures.
            SharpUnit.TestResult result = new PuzzleTestCase().Run();

            Assert.That(result.RunCount, Is.EqualTo(1));
            Assert.That(result.Failures, Is.Empty);
        }

        [Test]
        public void ADealtBoardHasNoMatchAndOffersAMove()
        {
            // The model alone, without controllers, is enough to deal, scan and try moves.
            var model = new GameObject("board").AddComponent<PuzzleMatrixModel>();
            model.Initialize(6, 6, true);
            // A scratch copy tries the moves, the way the bot player looks for one.
            var scratch = new GameObject("scratch").AddComponent<PuzzleMatrixModel>();
            scratch.Initialize(6, 6, true);

            // Ten deals, since one random deal could satisfy both checks by chance.
            for (int deal = 0; deal < 10; deal++)
            {
                model.RandomizeNoMatch();
                // ScanForMatches fills the match state that AnyMatch reads; every cell must also
                // hold a real piece type, not None.
                model.ScanForMatches();
                Assert.That(model.AnyMatch(), Is.False);
                Assert.That(AllTypes(model), Has.All.Not.EqualTo(BBPieceType.None));

                bool found = false;
                for (int line = 0; line < 6 && !found; line++)
                {
                    for (int step = 1; step < 6 && !found; step++)
                    {
                        foreach (var move in new[] { new[] { line, 0, line, step }, new[] { 0, line, step, line } })
                        {
                            // Each try starts from a fresh copy of the deal, so earlier tries
                            // leave no trace on the next.
                            scratch.Copy(model);
                            scratch.RequestMovePiece(move[0], move[1], move[2], move[3]);
                            scratch.ExecuteOneMovement();
                            // Both moves of a pair are tried, then the loops stop once any of them
                            // made a match.
                            found |= scratch.AnyMatch();
                        }
                    }
                }
                Assert.That(found, Is.True, "deal " + deal + " offers no move");
            }
        }

        [Test]
        public void AMoveMakesAMatchThatTheChainScoresDropsAndRefills()
        {
            Board board = BuildBoard();
            Lay(board.Model,
                new[] { W, W, S },
                new[] { S, S, W });
            // Held to follow after the chain: the matched piece's object ends in row 5, the top
            // row, with its match flag cleared, and the piece above it falls to row 0.
            PieceActiveModel matched = PieceAt(board.Model, 0, 0);
            PieceActiveModel dropping = PieceAt(board.Model, 1, 0);
            bool moveMatched = false;
            // Captures the match flag that the PieceMoved notification reports for the move.
            board.Model.Notifier.Subscribe(n => { if (n.Type == PuzzleNotificationType.PieceMoved) moveMatched = n.MoveResultsInMatch; });
            StartPlayerTurn(board);

            // Column 2 slides down one: its piece at row 1 comes to row 0 beside the other two.
            Move(board, 1, 2, 0, 2);

            Assert.That(moveMatched, Is.True);
            // The three warriors now in row 0, columns 0 to 2, form one match.
            Assert.That(board.Model.MatchesFound.Single().PieceCount, Is.EqualTo(3));
            Assert.That(PieceAt(board.Model, 0, 0).isMatch, Is.True);

            EndTurnAndChain(board);

            // Three warriors scored in one combo step; afterwards only stones remain, since stones
            // are all that drops in.
            Assert.That(board.Controller.PlayerStats.Total, Is.EqualTo(3));
            Assert.That(board.Controller.PlayerStats.Stats[W], Is.EqualTo(3));
            Assert.That(board.Controller.PlayerCombos.MaxCombo, Is.EqualTo(1));
            Assert.That(AllTypes(board.Model), Has.All.EqualTo(S));
            Assert.That(dropping.CurrentRow, Is.EqualTo(0));
            Assert.That(matched.CurrentRow, Is.EqualTo(5));
            Assert.That(matched.isMatch, Is.False);
        }

        [Test]
        public void TurnsAndMovesAreCountedUntilTheTurnsRunOut()
        {
            Board board = BuildBoard();
            Lay(board.Model);
            // Two turns of three moves each.
            board.Controller.SetupGame(new PuzzleMatrixSetupObject { MaxTurns = 2, MaxMoves = 3 });
            StartPlayerTurn(board);
            Assert.That(board.Turn.Round, Is.EqualTo(1));
            Assert.That(board.Controller.CurrentPuzzleRound, Is.EqualTo(1));
            Assert.That(board.Token.MovesRemaining, Is.EqualTo(3));

            // On the all-stone board this move makes no match but still spends one move.
            Move(board, 0, 0, 0, 1);
            Assert.That(board.Token.MovesUsed, Is.EqualTo(1));

            // Ending the turn early carries the two unused moves into the next one.
            EndTurnAndChain(board);
            Assert.That(Engine.StepUntil(() => board.Token.State == TurnState.Active, 2f), Is.True);
            Assert.That(board.Token.TurnsUsed, Is.EqualTo(1));
            // Three new moves plus the two left unused: 3 + 2 = 5.
            Assert.That(board.Token.MovesRemaining, Is.EqualTo(5));
            Assert.That(board.Turn.Round, Is.EqualTo(2));

            EndTurnAndChain(board);
            // Using the second and last turn finishes the game: no turns remain, the token goes
            // inactive and moves are refused.
            Assert.That(Engine.StepUntil(() => board.Raised(PuzzleMatrixControllerNotificationType.GameFinished), 2f), Is.True);
            Assert.That(board.Token.TurnsRemaining, Is.EqualTo(0));
            Assert.That(board.Token.State, Is.EqualTo(TurnState.Inactive));
            Assert.That(board.Player.Controls.CanMovePiece(0, 0, 0, 1), Is.False);
        }

        [Test]
        public void TheLastMoveOfATurnEndsItAfterTheDelay()
        {
            Board board = BuildBoard();
            Lay(board.Model);
            // One move per turn, so the single move exhausts the turn.
            board.Controller.SetupGame(new PuzzleMatrixSetupObject { MaxTurns = 2, MaxMoves = 1 });
            StartPlayerTurn(board);

            // Moves (2,2) to (4,2), two rows up its column.
            Move(board, 2, 2, 4, 2);

            Assert.That(board.Token.MovesRemaining, Is.EqualTo(0));
            // With no moves left, requests are refused while the turn still counts as unused until
            // the chain finishes.
            Assert.That(board.Player.Controls.RequestMovePiece(0, 0, 0, 1), Is.False);
            Assert.That(board.Token.TurnsUsed, Is.EqualTo(0));
            Assert.That(Engine.StepUntil(() => board.Raised(PuzzleMatrixControllerNotificationType.GameChainReactionFinished), 3f), Is.True);
            // The turn ended without UseTurn being called; the next turn gets one move, as none
            // were left to carry over.
            Assert.That(board.Token.TurnsUsed, Is.EqualTo(1));
            Assert.That(Engine.StepUntil(() => board.Token.State == TurnState.Active, 2f), Is.True);
            Assert.That(board.Token.MovesRemaining, Is.EqualTo(1));
        }

        [Test]
        public void AMoveTheGameModeDoesNotAllowIsRefused()
        {
            Board board = BuildBoard();
            // Row 0 starts warrior, wizard, then stones.
            Lay(board.Model, new[] { W, Z });
            StartPlayerTurn(board);

            // (0,0) to (1,1) changes both row and column, and column 6 lies past the last index 5.
            Assert.That(board.Player.Controls.RequestMovePiece(0, 0, 1, 1), Is.False, "diagonal slide");
            Assert.That(board.Player.Controls.RequestMovePiece(0, 0, 0, 6), Is.False, "off the board");

            // In single-slide mode only one-step moves are allowed; the refused check queues
            // nothing and leaves the board unchanged.
            board.Controller.SingleSlideMode();
            Assert.That(board.Model.MoveType, Is.EqualTo(PuzzleMatrixModelMoveType.SingleSlide));
            Assert.That(board.Player.Controls.CanMovePiece(0, 0, 0, 2), Is.False, "two steps");
            Assert.That(board.Model.MovesEnqueued, Is.EqualTo(0));
            Assert.That(TypeAt(board.Model, 0, 0), Is.EqualTo(W));

            // The row wraps round, so the last column is one step from the first.
            Move(board, 0, 0, 0, 5);
            // The row shifts left by one: the warrior wraps to column 5 and the wizard moves from
            // column 1 into column 0.
            Assert.That(TypeAt(board.Model, 0, 5), Is.EqualTo(W));
            Assert.That(TypeAt(board.Model, 0, 0), Is.EqualTo(Z));
        }

        /// <summary>
        /// Four in a row with onColor false expects two line-destroyer scrolls; five with onColor
        /// true expects one prism.
        /// </summary>
        [TestCase(4, false, new[] { BBPieceType.ScrollVerticalLineDestroyer, BBPieceType.ScrollHorizontalLineDestroyer })]
        [TestCase(5, true, new[] { BBPieceType.ScrollPrism })]
        public void AMatchOfFourOrFiveLeavesTheSpecialPiecesOfItsPattern(int length, bool onColor, BBPieceType[] special)
        {
            GameDataTests.LoadMetadataByFrames();
            // onColor is written into the global hasWarrior flag before the board is built.
            TemporaryGlobalController.LocalUnitClasses.hasWarrior = onColor;
            Board board = BuildBoard();
            // For length 4 the bottom row becomes W, W, S, W; sliding the warrior above column 2
            // down fills the gap and completes the run.
            BBPieceType[] bottom = Enumerable.Repeat(W, length).ToArray();
            bottom[2] = S;
            var above = new BBPieceType[3];
            above[0] = above[1] = S;
            above[2] = W;
            Lay(board.Model, bottom, above);
            StartPlayerTurn(board);

            Move(board, 1, 2, 0, 2);
            EndTurnAndChain(board);

            // Every warrior of the run is scored, so the total equals the length.
            Assert.That(board.Controller.PlayerStats.Total, Is.EqualTo(length));
            var bottomRow = Enumerable.Range(0, 6).Select(col => TypeAt(board.Model, 0, col)).ToList();
            // Only scrolls remain among the bottom row's non-stone cells, and no warrior is left
            // anywhere on the board.
            Assert.That(bottomRow.Where(BBPieceTypeHandler.IsScrollPiece), Is.EquivalentTo(special));
            Assert.That(bottomRow.Where(t => !BBPieceTypeHandler.IsScrollPiece(t)), Has.All.EqualTo(S));
            Assert.That(AllTypes(board.Model), Has.None.EqualTo(W));
        }

        [Test]
        public void PiecesDroppingIntoAMatchCascade()
        {
            Board board = BuildBoard();
            // Bottom row up: sliding row 2 two steps left brings its wizard over column 1, and the
            // column's three wizards go; the ranger above them drops between the other two rangers.
            const BBPieceType R = BBPieceType.TokenRanger;
            Lay(board.Model,
                new[] { R, Z, R },
                new[] { S, Z, S },
                new[] { S, S, S, Z },
                new[] { S, R, S });
            StartPlayerTurn(board);

            Move(board, 2, 3, 2, 1);
            // Right after the move only the wizard match exists; the ranger match forms only once
            // pieces drop.
            Assert.That(board.Model.MatchesFound.Single().PieceType, Is.EqualTo(Z));
            EndTurnAndChain(board);

            // Each kind scores three, and the dropped rangers' match counts as a second combo
            // step, giving MaxCombo 2.
            Assert.That(board.Controller.PlayerStats.Stats[Z], Is.EqualTo(3));
            Assert.That(board.Controller.PlayerStats.Stats[R], Is.EqualTo(3));
            Assert.That(board.Controller.PlayerCombos.MaxCombo, Is.EqualTo(2));
            Assert.That(AllTypes(board.Model), Has.All.EqualTo(S));
        }
    }
}
