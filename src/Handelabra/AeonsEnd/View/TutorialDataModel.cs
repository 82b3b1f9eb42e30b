/*
 * Builds the tutorial script from JSON text: a list of turns, each mapping a StateType to a
 * TutorialState, plus a pool of popups usable in any state on any turn. At runtime,
 * GetTutorialState picks the entry for the game's current turn index and state type. That state
 * returns the first TutorialMoment whose start condition matches the game, and the moment supplies
 * its popups and the activation prefixes to block or highlight. TutorialCondition compares the
 * mage's aether, hand size and prepped spell count exactly. Popups carry HasBeenShown and
 * WillBeShown flags that both popup queries filter on.
 */
using Boomlagoon.JSON;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class TutorialDataModel
    {
        public TutorialDataModel(string jsonText)
        {
            // Any parse failure, including an unknown state name from Enum.Parse, is logged and
            // swallowed; turns and popups added before the failure stay in the lists.
            try
            {
                // Parse raw JSON.
                JSONObject root = JSONObject.Parse(jsonText);

                // Parse tutorial states. Keyvalue pair is (stateTypeString, tutorialState).
                JSONArray turns = root.GetArray("turns");
                // Index counts states across all turns and is never reset. With two states in turn
                // 0 and one in turn 1, the indices are 0, 1 and 2.
                int index = 0;
                foreach (JSONValue turnValue in turns)
                {
                    JSONObject turn = turnValue.Obj;
                    var turnDictionary = new Dictionary<StateType, TutorialState>();
                    foreach (KeyValuePair<string, JSONValue> kvp in turn)
                    {
                        // Each key of a turn object names a StateType; this Enum.Parse overload is
                        // case-sensitive and throws on names outside the enum.
                        StateType state = (StateType)Enum.Parse(typeof(StateType), kvp.Key);
                        var tutorialState = new TutorialState(state, kvp.Value.Array, index);
                        turnDictionary[state] = tutorialState;
                        index++;
                    }
                    _turns.Add(turnDictionary);
                }

                // Popups are available to all states, every turn.
                JSONArray popups = root.GetArray("popups");
                foreach (JSONValue popupValue in popups)
                {
                    var popup = new TutorialPopup(popupValue.Obj);
                    _popups.Add(popup);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Turns are matched by position: the game's TurnIndex selects the list entry, and
        /// ElementAtOrDefault yields null past the end or below zero. Turns beyond the script, and
        /// states a turn does not list, both give null.
        /// </summary>
        public TutorialState GetTutorialState(StateController state)
        {
            TutorialState tutorialState = null;
            Dictionary<StateType, TutorialState> stateDictionary = _turns.ElementAtOrDefault(state.GameController.TurnIndex);
            if (stateDictionary != null)
            {
                stateDictionary.TryGetValue(state.StateType, out tutorialState);
            }
            return tutorialState;
        }

        /// <summary>
        /// Always skips popups already shown or queued. State, action and activation narrow the
        /// search only when passed, but variant is always compared, so a null variant matches only
        /// popups without one. The first remaining popup in JSON order wins.
        /// </summary>
        public TutorialPopup GetPopup(StateType? state = null, string action = null, string variant = null, string activation = null)
        {
            IEnumerable<TutorialPopup> popups = _popups.Where((p) => !p.HasBeenShown && !p.WillBeShown);
            if (state != null)
            {
                popups = popups.Where((p) => p.State == state);
            }
            if (action != null)
            {
                popups = popups.Where((p) => p.Action == action);
            }
            if (activation != null)
            {
                popups = popups.Where((p) => p.Activation == activation);
            }
            popups = popups.Where((p) => p.Variant == variant);
            return popups.FirstOrDefault();
        }

        public int NumberOfTurns
        {
            get
            {
                return _turns.Count;
            }
        }

        // private members
        private List<Dictionary<StateType, TutorialState>> _turns = new List<Dictionary<StateType, TutorialState>>();
        private List<TutorialPopup> _popups = new List<TutorialPopup>();
    }

    public class TutorialState
    {
        public TutorialState(StateType type, JSONArray jsonArray, int index)
        {
            StateType = type;
            Index = index;
            foreach (JSONValue momentValue in jsonArray)
            {
                var moment = new TutorialMoment(momentValue.Obj);
                _moments.Add(moment);
            }
        }

        /// <summary>
        /// Order matters: the first moment whose start condition holds is returned, even if later
        /// ones also match; null when none match.
        /// </summary>
        public TutorialMoment GetApplicableMoment(GameController gc, bool useInitial)
        {
            foreach(TutorialMoment moment in _moments)
            {
                if(moment.ShouldStart(gc, useInitial))
                {
                    return moment;
                }
            }
            return null;
        }

        public StateType StateType { get; private set; }
        public int Index { get; private set; }
        private List<TutorialMoment> _moments = new List<TutorialMoment>();
    }

    /// <summary>
    /// One scripted step: optional start and end conditions, the popups to show, and prefixes of
    /// activation identifiers to block or emphasise.
    /// </summary>
    public class TutorialMoment
    {
        public TutorialMoment(JSONObject jsonObject)
        {
            if(jsonObject.ContainsKey("name"))
            {
                Name = jsonObject.GetString("name");
            }
            if (jsonObject.ContainsKey("start"))
            {
                JSONObject start = jsonObject.GetObject("start");
                StartCondition = new TutorialCondition(start);
            }
            if (jsonObject.ContainsKey("end"))
            {
                JSONObject end = jsonObject.GetObject("end");
                EndCondition = new TutorialCondition(end);
            }
            JSONArray popups = jsonObject.GetArray("popups");
            foreach (JSONValue popupValue in popups)
            {
                var popup = new TutorialPopup(popupValue.Obj);
                _popups.Add(popup);
            }
            if (jsonObject.ContainsKey("prevents"))
            {
                JSONArray prevents = jsonObject.GetArray("prevents");
                // Entries are stored as plain strings and later compared as prefixes of activation
                // identifiers.
                _preventedActivations.AddRange(prevents.Select((a) => a.Str));
            }
            if (jsonObject.ContainsKey("highlights"))
            {
                JSONArray highlights = jsonObject.GetArray("highlights");
                _highlightedActivations.AddRange(highlights.Select((a) => a.Str));
            }
        }

        /// <summary>
        /// Prefix match: an entry "Spell" matches identifiers "Spell" and "Spell2". An activation
        /// with a null InstanceIdentifier is never prevented.
        /// </summary>
        public bool ShouldPreventActivation(Activation activation)
        {
            bool result = false;
            if(_preventedActivations.Any((a)=>activation.InstanceIdentifier?.StartsWith(a) ?? false))
            {
                result = true;
            }
            return result;
        }

        public bool ShouldHighlightActivation(Activation activation)
        {
            bool result = false;
            // Same prefix rule as ShouldPreventActivation, applied to the highlight list.
            if (_highlightedActivations.Any((a) => activation.InstanceIdentifier?.StartsWith(a) ?? false))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A moment without a start condition never starts.
        /// </summary>
        public bool ShouldStart(GameController gc, bool first)
        {
            bool result = false;
            if (StartCondition != null)
            {
                result = StartCondition.IsApplicable(gc, first);
            }
            return result;
        }

        public bool ShouldEnd(GameController gc)
        {
            // Ends are checked with first set to false, so an end condition marked initial can
            // never hold; a moment with no end condition never reports an end here.
            return EndCondition?.IsApplicable(gc, false) ?? false;
        }

        public IEnumerable<TutorialPopup> GetPopups()
        {
            // Unlike GetPopup, this returns every pending popup of the moment, filtered lazily
            // each time it is enumerated.
            return _popups.Where((p) => !p.HasBeenShown && !p.WillBeShown);
        }

        public TutorialCondition StartCondition { get; private set; }
        public TutorialCondition EndCondition { get; private set; }
        public string Name { get; private set; }
        private List<TutorialPopup> _popups = new List<TutorialPopup>();
        private List<string> _preventedActivations = new List<string>();
        private List<string> _highlightedActivations = new List<string>();
    }

    public class TutorialCondition
    {
        public TutorialCondition(JSONObject jsonObject)
        {
            // Absent keys leave IsInitial false and the counts null; JSON numbers are truncated to
            // int by the casts.
            if (jsonObject.ContainsKey("initial"))
            {
                IsInitial = jsonObject.GetBoolean("initial");
            }
            if (jsonObject.ContainsKey("aether"))
            {
                Aether = (int)jsonObject.GetNumber("aether");
            }
            if (jsonObject.ContainsKey("handCount"))
            {
                HandCount = (int)jsonObject.GetNumber("handCount");
            }
            if (jsonObject.ContainsKey("preppedCount"))
            {
                PreppedCount = (int)jsonObject.GetNumber("preppedCount");
            }
        }

        /// <summary>
        /// Every criterion that is set must hold: IsInitial must equal first, and each present
        /// count must match exactly. For example, {initial:false, aether:3} applies when first is
        /// false and AetherTotal is 3, whatever the hand size.
        /// </summary>
        public bool IsApplicable(GameController gc, bool first)
        {
            bool result = first == IsInitial;
            if (Aether != null)
            {
                result &= gc.MageController.AetherTotal == Aether;
            }
            if(HandCount != null)
            {
                result &= gc.MageController.Hand.NumberOfCards == HandCount;
            }
            if(PreppedCount != null)
            {
                result &= gc.MageController.NumberOfPreppedSpells == PreppedCount;
            }
            return result;
        }

        public bool IsInitial { get; private set; }
        public int? Aether { get; private set; }
        public int? HandCount { get; private set; }
        public int? PreppedCount { get; private set; }
    }

    public class TutorialPopup
    {
        public TutorialPopup(JSONObject jsonObject)
        {
            Text = jsonObject.GetString("text");
            // PortraitText falls back to the main text when the key is absent.
            if (jsonObject.ContainsKey("portraitText"))
            {
                PortraitText = jsonObject.GetString("portraitText");
            }
            else
            {
                PortraitText = Text;
            }
            if (jsonObject.ContainsKey("modal"))
            {
                IsModal = jsonObject.GetBoolean("modal");
            }
            if(jsonObject.ContainsKey("shrinkAfter"))
            {
                ShrinkAfter = jsonObject.GetBoolean("shrinkAfter");
            }
            if(jsonObject.ContainsKey("lastGuided"))
            {
                IsLastGuided = jsonObject.GetBoolean("lastGuided");
            }
            if(jsonObject.ContainsKey("state"))
            {
                // Uses the same case-sensitive Enum.Parse as the turn keys, so an unknown name
                // throws out of the constructor.
                State = (StateType)Enum.Parse(typeof(StateType), jsonObject.GetString("state"));
            }
            if(jsonObject.ContainsKey("action"))
            {
                Action = jsonObject.GetString("action");
            }
            if (jsonObject.ContainsKey("variant"))
            {
                Variant = jsonObject.GetString("variant");
            }
            if (jsonObject.ContainsKey("activation"))
            {
                Activation = jsonObject.GetString("activation");
            }
        }

        public string Text { get; set; }
        public string PortraitText { get; set; }
        public bool IsModal { get; private set; }
        public bool ShrinkAfter { get; private set; }
        public bool IsLastGuided { get; private set; }
        public StateType? State { get; private set; }
        public string Action { get; private set; }
        public string Variant { get; private set; }
        public string Activation { get; private set; }
        /// <summary>
        /// When either flag is true, the popup is excluded from GetPopup and
        /// TutorialMoment.GetPopups.
        /// </summary>
        public bool HasBeenShown { get; set; }
        public bool WillBeShown { get; set; }
    }
}
