/*
 * Packages a pending Activation with the information the view collected for it, and hands that
 * information to the engine in GiveInfo. If a replay journal entry is present, the activation is
 * configured from that entry instead. Otherwise the activation is type-tested against a chain of
 * activation kinds, and Info is passed on cast to the type each kind expects. For cast-spell,
 * prep-spell and supply-pile activations, the code also checks Info or fills it in, choosing a
 * fallback target, breach or location by an ordered preference. The returned bool reports whether
 * the info was accepted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// Holds one view-side decision for an activation until GiveInfo applies it to the engine.
    /// </summary>
    public class Intent
    {
        public Activation Activation;
        /// <summary>
        /// Only stored here; GiveInfo never reads it.
        /// </summary>
        public bool AllowProceed;
        /// <summary>
        /// Untyped payload whose expected type depends on the activation kind: a bool for breaches,
        /// a DamageTargetController for spells, a BreachController for prepping, and so on.
        /// </summary>
        public object Info;
        /// <summary>
        /// When non-null, this entry takes priority over Info and the type dispatch below.
        /// </summary>
        public UseActivationJournalEntry ReplayEntry;

        public Intent(Activation activation, bool allowProceed, object info, UseActivationJournalEntry replayEntry)
        {
            Activation = activation;
            AllowProceed = allowProceed;
            Info = info;
            ReplayEntry = replayEntry;
        }

        /// <summary>
        /// Returns false when no usable info could be found, and in that case leaves
        /// HasViewGivenInfo unset. Only one branch of the type chain runs, so an activation that
        /// matches none of the kinds still counts as valid.
        /// </summary>
        public bool GiveInfo()
        {
            bool valid = true;

            // Replayed decisions come from the journal rather than from live view input, so none
            // of the fallback choices below apply.
            if (ReplayEntry != null)
            {
                Activation.ConfigureWithUseActivationJournalEntry(ReplayEntry);
            }
            else
            {
                BreachActivation breach = Activation as BreachActivation;
                if (breach != null)
                {
                    // Info must be a boxed bool here; unboxing a null or a non-bool throws.
                    breach.GiveInfo((bool)Info);
                }
                else
                {
                    CastSpellActivation castSpell = Activation as CastSpellActivation;
                    if (castSpell != null)
                    {
                        DamageTargetController target = Info as DamageTargetController;
                        if (target != null)
                        {
                            // A target that cannot be targeted, or that has no life left, would
                            // make the spell fizzle. The code therefore either substitutes a
                            // target or cancels.
                            if (!target.IsTargettable || !(target.Life > 0))
                            {
                                Debug.LogWarning("Target is not valid!");
                                // Only targets identified as Husk get a substitute, taken from the
                                // nemesis-specific target list. The substitute is the last entry
                                // in that list and is not re-checked.
                                if (target.Identifier == "Husk" && target.GameController.NemesisController.NemesisSpecificTargets.Count > 0)
                                {
                                    Debug.LogWarning("Choosing another husk to target.");
                                    target = target.GameController.NemesisController.NemesisSpecificTargets.Last();
                                }
                                else
                                {
                                    Debug.LogWarning("Cancelling intent!");
                                    valid = false;
                                }
                            }
                        }
                        else if (!castSpell.UsesDelayedTargeting)
                        {
                            valid = false;
                        }
                        if (valid)
                        {
                            castSpell.GiveInfo(target);
                        }
                    }
                    else
                    {
                        PrepSpellActivation prep = Activation as PrepSpellActivation;
                        if (prep != null)
                        {
                            BreachController breachController = Info as BreachController;
                            bool infoProvided = true;
                            if (breachController == null)
                            {
                                infoProvided = false;
                                // With no breach supplied, the code picks among valid breaches: a
                                // vortex breach first, then open over closed, then the highest
                                // number. For example, if breach 1 is open and breaches 2 and 3
                                // are closed and none is a vortex, breach 1 wins because openness
                                // is ranked above number.
                                breachController = prep.GameController.BreachControllers.Where(prep.IsValidBreachPlacement).OrderByDescending(b => b is VortexBreachController).ThenByDescending(b => b.IsOpen).ThenByDescending(b => b.Number).FirstOrDefault();
                            }
                            if (breachController == null)
                            {
                                Debug.LogWarning("IntentManager could not find a breach to prep in!");
                                valid = false;
                            }
                            else
                            {
                                Debug.Log("IntentManager chose breach: " + breachController.Identifier);
                                // A null breach count compares as false against 1, so such spells
                                // take the single-breach path.
                                int? breachesRequired = prep.SpellToPrep.NumberOfBreachesRequired;
                                if (breachesRequired > 1)
                                {
                                    Debug.Log("Spell requires more than one breach, starting with "+ breachController.Identifier);
                                    BreachController otherBreachController = null;
                                    if (infoProvided)
                                    {
                                        // When the view chose the first breach, its partner is the
                                        // lowest-numbered adjacent breach that is a valid
                                        // placement.
                                        otherBreachController = breachController.AdjacentBreaches.OrderBy(b => b.Number).FirstOrDefault(prep.IsValidBreachPlacement);
                                    }
                                    else
                                    {
                                        // When the code chose the first breach itself, a valid
                                        // vortex neighbour is preferred.
                                        otherBreachController = breachController.AdjacentBreaches.FirstOrDefault(b => b is VortexBreachController && prep.IsValidBreachPlacement(b));
                                        if (otherBreachController == null)
                                        {
                                            // Next, an open first breach is paired with the last
                                            // open valid neighbour. If none is found, or the first
                                            // breach is closed, the last valid neighbour of any
                                            // state is used. "Last" follows the order of
                                            // AdjacentBreaches.
                                            if (breachController.IsOpen)
                                            {
                                                otherBreachController = breachController.AdjacentBreaches.LastOrDefault(b => b.IsOpen && prep.IsValidBreachPlacement(b));
                                            }
                                            if (otherBreachController == null)
                                            {
                                                otherBreachController = breachController.AdjacentBreaches.LastOrDefault(b => prep.IsValidBreachPlacement(b));
                                            }
                                        }
                                    }
                                    if (otherBreachController == null)
                                    {
                                        Debug.LogWarning("IntentManager could not find another breach to prep in!");
                                        valid = false;
                                    }
                                    else
                                    {
                                        Debug.Log("IntentManager chose other breach: " + otherBreachController.Identifier);
                                        // The first breach is placed first in the array, followed
                                        // by its partner.
                                        prep.GiveInfo(new BreachController[] { breachController, otherBreachController });
                                    }
                                }
                                else
                                {
                                    prep.GiveInfo(new BreachController[] { breachController });
                                }
                            }
                        }
                        else
                        {
                            SelectBreachActivation selectBreach = Activation as SelectBreachActivation;
                            if (selectBreach != null)
                            {
                                // For this branch and the selection kinds below, Info is cast with
                                // "as". A payload of the wrong type reaches GiveInfo as null
                                // without making the result invalid.
                                selectBreach.GiveInfo(Info as BreachController);
                            }
                            else
                            {
                                SelectCardActivation selectCard = Activation as SelectCardActivation;
                                if (selectCard != null)
                                {
                                    selectCard.GiveInfo(Info as CardController);
                                }
                                else
                                {
                                    SelectEffectActivation selectEffect = Activation as SelectEffectActivation;
                                    if (selectEffect != null)
                                    {
                                        selectEffect.GiveInfo(Info as Effect);
                                    }
                                    else
                                    {
                                        SelectTargetActivation selectTarget = Activation as SelectTargetActivation;
                                        if (selectTarget != null)
                                        {
                                            selectTarget.GiveInfo(Info as DamageTargetController);
                                        }
                                        else
                                        {
                                            SelectTurnTakerActivation selectTurnTaker = Activation as SelectTurnTakerActivation;
                                            if (selectTurnTaker != null)
                                            {
                                                selectTurnTaker.GiveInfo(Info as TurnTakerController);
                                            }
                                            else
                                            {
                                                SupplyPileActivation supply = Activation as SupplyPileActivation;
                                                if (supply != null)
                                                {
                                                    // A supplied location is used as-is; the fallback
                                                    // search below runs only when Info is not a
                                                    // LocationController.
                                                    LocationController locationController = Info as LocationController;
                                                    if (locationController == null)
                                                    {
                                                        // Discard piles are skipped on the first pass, so a
                                                        // gained card goes to a breach or another location
                                                        // whenever one is offered.
                                                        IEnumerable<LocationController> choices = supply.DestinationChoices.Where(d => !d.IsDiscard);
                                                        if (choices.Any())
                                                        {
                                                            // Breaches are ranked in this order: owned by the
                                                            // mage gaining the card, then vortex, then open,
                                                            // then highest number. For example, if the mage's
                                                            // own closed breach 2 competes with another mage's
                                                            // open breach 4, breach 2 wins because ownership is
                                                            // ranked first.
                                                            IOrderedEnumerable<BreachController> breaches = choices.Where(d => d.IsBreach).Cast<BreachController>().OrderByDescending(b => b.OwnerMageController == supply.MageToGainCard).ThenByDescending(b => b is VortexBreachController).ThenByDescending(b => b.IsOpen).ThenByDescending(b => b.Number);
                                                            if (breaches.Any())
                                                            {
                                                                locationController = breaches.First();
                                                            }
                                                            else
                                                            {
                                                                // With no breach among the non-discard choices, the
                                                                // first remaining choice is taken in
                                                                // DestinationChoices order.
                                                                locationController = choices.First();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Only discard destinations remain, or none at all.
                                                            // The one owned by the mage gaining the card is
                                                            // preferred; if the list is empty, the result is
                                                            // null.
                                                            locationController = supply.DestinationChoices.OrderByDescending(d => d.OwnerMageController == supply.MageToGainCard).FirstOrDefault();
                                                        }
                                                    }
                                                    if (locationController == null)
                                                    {
                                                        Debug.LogWarning("IntentManager could not a location to gain card to!");
                                                        valid = false;
                                                    }
                                                    else
                                                    {
                                                        supply.GiveInfo(locationController);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The flag is set only on success, so a cancelled intent leaves the activation waiting
            // for info.
            if (valid)
            {
                Activation.HasViewGivenInfo = true;
            }

            return valid;
        }
    }
}
