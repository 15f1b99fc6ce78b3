/*
 * Puzzle stat module that samples piece matches, combos and up to three units, and reduces them to
 * PuzzleKeyData. Generators are attached each session through SetPieceSampler, SetComboSampler and
 * AddUnitSampler, and the unit trackers are filled in order. getBests merges session data with the
 * stored best and raises the Recorded flags for values that beat it.
 */
using UnityEngine;
using System.Collections.Generic;

using GameStats.Sample;
using BridaFen.Puzzle.DataGeneration;

namespace GameStats.Module
{
    public class PuzzleStatsModule : BaseStatModule<PuzzleKeyData>
    {
        PieceSampleTracker _pieceSampler = new PieceSampleTracker();
        ComboSampleTracker _comboSampler = new ComboSampleTracker();
        List<UnitSampleTracker> _unitSamplers = new List<UnitSampleTracker>();

        /// <summary>
        /// Index of the last unit tracker that was given a generator. -1 means none.
        /// </summary>
        int currentUnitSampler = -1;

        /// <summary>
        /// getBests sets these to true on a new record. This class only ever sets them to true.
        /// </summary>
        public bool MaxAttackDamageRecorded{ get; set; }

        public bool MaxMatchesMadeRecorded{ get; set; }

        public bool MaxComboRecorded{ get; set; }

        protected override string getModuleName()
        {
            // Key under which this module's bests are saved and loaded.
            return "Puzzle";
        }

        protected override void setSamplers()
        {
            AddSampleTracker("PieceSampler", _pieceSampler);
            AddSampleTracker("ComboSampler", _comboSampler);
            
            // Three unit trackers exist up front, named UnitSampler_0 to UnitSampler_2.
            for (int i = 0; i < 3; i++)
            {
                UnitSampleTracker unitTracker = new UnitSampleTracker();
                _unitSamplers.Add(unitTracker);

                AddSampleTracker("UnitSampler_" + i, unitTracker);
            }
        }

        public override PuzzleKeyData GetCurrentKeyData()
        {
            // Starting at 0 means only positive attack values count. For example, units at 12.5,
            // 30 and 0 give 30.
            float maxAttack = 0;

            for (int i = 0; i < _unitSamplers.Count; i++)
            {
                if (maxAttack < _unitSamplers[i].MaxAttack)
                {
                    maxAttack = _unitSamplers[i].MaxAttack;
                }
            }

            // The same myCurrentKeyData object is rewritten and returned on every call.
            myCurrentKeyData.MaxAttackDamage = maxAttack;
            myCurrentKeyData.MaxMatchesMade = _pieceSampler.MaxOverAll;
            myCurrentKeyData.MaxCombo = _comboSampler.Max;

            return myCurrentKeyData;
        }

        protected override PuzzleKeyData getBests(PuzzleKeyData aData, PuzzleKeyData bData)
        {
            // A new object is returned, so the stored best does not share the instance that
            // GetCurrentKeyData keeps rewriting.
            PuzzleKeyData bestData = new PuzzleKeyData();

            bestData.MaxAttackDamage = aData.MaxAttackDamage > bData.MaxAttackDamage ? 
                aData.MaxAttackDamage : 
                    bData.MaxAttackDamage;

            bestData.MaxMatchesMade = aData.MaxMatchesMade > bData.MaxMatchesMade ? 
                aData.MaxMatchesMade : 
                    bData.MaxMatchesMade;
         
            bestData.MaxCombo = aData.MaxCombo > bData.MaxCombo ? 
                aData.MaxCombo : 
                    bData.MaxCombo;

            // A flag is raised only when aData strictly beats bData: combos 7 against 5 raise
            // MaxComboRecorded, but 5 against 5 do not. GamePlayStatsController passes the session
            // data as aData and the stored best as bData.
            if ((bestData.MaxAttackDamage == aData.MaxAttackDamage) && (aData.MaxAttackDamage > bData.MaxAttackDamage))
            {
                MaxAttackDamageRecorded = true;
            }

            if ((bestData.MaxMatchesMade == aData.MaxMatchesMade) && (aData.MaxMatchesMade > bData.MaxMatchesMade))
            {
                MaxMatchesMadeRecorded = true;
            }

            if ((bestData.MaxCombo == aData.MaxCombo) && (aData.MaxCombo > bData.MaxCombo))
            {
                MaxComboRecorded = true;
            }

            return bestData;
        }

        public void SetPieceSampler(PieceStats pieceStat)
        {
            _pieceSampler.SetSampleGenerator(pieceStat);
        }

        public void SetComboSampler(ComboController combo)
        {
            _comboSampler.SetSampleGenerator(combo);
        }

        public void AddUnitSampler(UnitController unit)
        {
            // From -1, the first call fills slot 0 and the third fills slot 2. A fourth call finds
            // 3 not below 3 and is ignored until ClearSampleGenerators resets the index.
            if (currentUnitSampler + 1 < _unitSamplers.Count)
            {
                _unitSamplers[++currentUnitSampler].SetSampleGenerator(unit);
            }
        }

        public override void ClearSampleGenerators()
        {
            base.ClearSampleGenerators();
            currentUnitSampler = -1;
        }

        public PieceSampleTracker PieceSampler { get { return _pieceSampler; } }

        public ComboSampleTracker ComboSampler { get { return _comboSampler; } }

        public List<UnitSampleTracker> UnitSamplers { get { return _unitSamplers; } }
    }
}
