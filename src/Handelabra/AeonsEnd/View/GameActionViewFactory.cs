/*
 * Picks the view component that presents a given game action. The action is tested against a chain
 * of type checks, and the matching view is fetched from the components on this same GameObject, so
 * every view must be attached there. The chosen view is given the current GameViewController
 * before it is returned. When no branch matches or the component is missing, an error is logged,
 * the editor is paused and null is returned.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class GameActionViewFactory : MonoBehaviour
    {

        /// <summary>
        /// The same component instance is returned for every action of its type, so anything a view
        /// keeps between calls is shared across actions.
        /// </summary>
        public GameActionView GetViewForAction(GameAction action, GameViewController viewController)
        {
            GameActionView av = null;

            // The first matching branch wins, and `is` also matches derived types. An action whose
            // type derives from one tested earlier would therefore get that earlier view, so a
            // check for a derived type must sit above its base.
            if(action is AddNemesisSpecificTargetAction)
            {
                // GetComponent returns null when no such component is on this GameObject, which
                // falls through to the error below.
                av = GetComponent<AddNemesisSpecificTargetActionView>();
            }
            else if(action is AdjustAetherAmountAction)
            {
                av = GetComponent<AdjustAetherAmountActionView>();
            }
            else if(action is AdjustBreachFocusOpenCostAction)
            {
                av = GetComponent<AdjustBreachFocusOpenCostActionView>();
            }
            else if(action is AdjustChargesAction)
            {
                av = GetComponent<AdjustChargesActionView>();
            }
            else if(action is AdjustDamageAction)
            {
                av = GetComponent<AdjustDamageActionView>();
            }
            else if(action is AdjustNemesisTokensAction)
            {
                av = GetComponent<AdjustNemesisTokensActionView>();
            }
            else if(action is AdjustPowerTokensAction)
            {
                av = GetComponent<AdjustPowerTokensActionView>();
            }
            else if(action is BulkMoveCardsAction)
            {
                av = GetComponent<BulkMoveCardsActionView>();
            }
            else if(action is CancelAction)
            {
                av = GetComponent<CancelActionView>();
            }
            else if(action is CastSpellAction)
            {
                av = GetComponent<CastSpellActionView>();
            }
            else if(action is ChangeStateAction)
            {
                av = GetComponent<ChangeStateActionView>();
            }
            else if(action is DealDamageAction)
            {
                av = GetComponent<DealDamageActionView>();
            }
            else if(action is DestroyBreachAction)
            {
                av = GetComponent<DestroyBreachActionView>();
            }
            else if(action is DestroyCardAction)
            {
                av = GetComponent<DestroyCardActionView>();
            }
            else if(action is DiscardCardAction)
            {
                av = GetComponent<DiscardCardActionView>();
            }
            else if(action is DrawCardsAction)
            {
                av = GetComponent<DrawCardsActionView>();
            }
            else if(action is ExhaustMageAction)
            {
                av = GetComponent<ExhaustMageActionView>();
            }
            else if(action is FocusBreachAction)
            {
                av = GetComponent<FocusBreachActionView>();
            }
            else if(action is GainCardAction)
            {
                av = GetComponent<GainCardActionView>();
            }
            else if(action is GainLifeAction)
            {
                av = GetComponent<GainLifeActionView>();
            }
            else if(action is GameOverAction)
            {
                av = GetComponent<GameOverActionView>();
            }
            else if(action is IncreaseSpellDamageAction)
            {
                av = GetComponent<IncreaseSpellDamageActionView>();
            }
            else if(action is MoveCardAction)
            {
                av = GetComponent<MoveCardActionView>();
            }
            else if(action is OpenBreachAction)
            {
                av = GetComponent<OpenBreachActionView>();
            }
            else if(action is PlayCardAction)
            {
                av = GetComponent<PlayCardActionView>();
            }
            else if(action is PrepSpellAction)
            {
                av = GetComponent<PrepSpellActionView>();
            }
            else if(action is ReduceDurabilityAction)
            {
                av = GetComponent<ReduceDurabilityActionView>();
            }
            else if(action is RemoveNemesisSpecificTargetAction)
            {
                av = GetComponent<RemoveNemesisSpecificTargetActionView>();
            }
            else if(action is ResolveEffectAction)
            {
                av = GetComponent<ResolveEffectActionView>();
            }
            else if(action is RevealCardsAction)
            {
                av = GetComponent<RevealCardsActionView>();
            }
            else if(action is SetMaxLifeAction)
            {
                av = GetComponent<SetMaxLifeActionView>();
            }
            else if(action is ShuffleCardsAction)
            {
                av = GetComponent<ShuffleCardsActionView>();
            }
            else if (action is UnleashAction)
            {
                av = GetComponent<UnleashActionView>();
            }
            else if(action is UseAbilityAction)
            {
                av = GetComponent<UseAbilityActionView>();
            }
            else if (action is NemesisUniqueAction)
			{
                av = GetComponent<NemesisUniqueActionView>();
			}

            if (av != null)
            {
                // This is assigned on every call because the field is not serialized and the base
                // movement helpers read it.
                av.GameViewController = viewController;
            }
            else
            {
                // Both an unlisted action type and a missing component end up here.
                Debug.LogErrorFormat("No GameActionView found for {0}: {1}", action.GetType().Name, action);
                Debug.Break();
            }

            return av;
        }
    }
}
