// Stand-in for the rules engine's activations (Handelabra.AeonsEnd.Engine.Controller): each choice the players can make.
// The view gives an activation its info (GiveInfo) and calls Proceed, which performs the choice through GameController.DoAction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.Engine.Controller
{
    public class ActivationGroup
    {
        public HashSet<Activation> Activations { get; set; } = new HashSet<Activation>();
        public bool IsFinished { get; set; }
    }

    public abstract class Activation
    {
        protected Activation(string instanceIdentifier) { InstanceIdentifier = instanceIdentifier; }

        public string InstanceIdentifier { get; private set; }
        public GameController GameController { get; set; }
        public CardController SourceCardController { get; set; }
        public ActivationGroup ActivationGroup { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsOptional { get; set; }
        public bool HasViewGivenInfo { get; set; }
        public bool ViewWillCallProceed { get; set; }

        /// <summary>Whether the view may use it now: it is enabled and still offered.</summary>
        public bool CanBeUsedByView
        {
            get { return IsEnabled && GameController != null && !GameController.IsGameOver && (ActivationGroup != null ? !ActivationGroup.IsFinished : GameController.Activations.Contains(this)); }
        }

        internal virtual bool ComputeEnabled() { return true; }
        internal virtual void GiveDefaultInfo() { HasViewGivenInfo = true; }
        protected MageController Mage { get { return GameController.StateController?.OwnerMageController; } }

        /// <summary>A replayed choice: the journal says it was taken; its info is the default one.</summary>
        public void ConfigureWithUseActivationJournalEntry(UseActivationJournalEntry replayEntry) { GiveDefaultInfo(); }

        /// <summary>Carries out the choice, then the game offers what follows.</summary>
        public IEnumerator Proceed()
        {
            if (!CanBeUsedByView) yield break;
            var gc = GameController;
            gc.Journal.Add(new UseActivationJournalEntry { ActivationInstanceIdentifier = InstanceIdentifier, ActivationType = GetType().Name, TurnIndex = gc.TurnIndex });
            if (ActivationGroup != null) ActivationGroup.IsFinished = true;
            yield return gc.Run(Perform());
            HasViewGivenInfo = false;
            if (ActivationGroup == null && !gc.IsReadyToEnterNextState)
            {
                gc.RefreshActivations();
                gc.SuggestSave();
            }
        }

        protected abstract IEnumerator Perform();

        protected object Do(GameAction action) { return GameController.Run(GameController.DoAction(action)); }

        public override string ToString() { return InstanceIdentifier; }
    }

    public abstract class SelectionActivation<T> : Activation where T : class
    {
        protected SelectionActivation(string id) : base(id) { }
        protected T Choice { get; private set; }
        protected abstract IEnumerable<T> Choices { get; }
        public void GiveInfo(T choice) { Choice = choice; }
        internal override void GiveDefaultInfo() { Choice = Choices.FirstOrDefault(); base.GiveDefaultInfo(); }
        internal override bool ComputeEnabled() { return Choices.Any(); }
    }

    public class ContinueActivation : Activation
    {
        public ContinueActivation(ContinueReason reason, object source) : base("Continue-" + reason) { ContinueReason = reason; SourceController = source; }
        public ContinueReason ContinueReason { get; private set; }
        public object SourceController { get; private set; }

        protected override IEnumerator Perform()
        {
            if (ActivationGroup == null) GameController.FinishPlayerStep();
            yield break;
        }
    }

    public class PlayCardActivation : Activation
    {
        public PlayCardActivation(PlayerCardController card) : base("PlayCard-" + card.InstanceIdentifier) { PlayerCardToPlay = card; SourceCardController = card; }
        public PlayerCardController PlayerCardToPlay { get; private set; }

        protected override IEnumerator Perform()
        {
            var mage = Mage;
            yield return Do(new PlayCardAction(PlayerCardToPlay) { SourceCardController = PlayerCardToPlay });
            if (PlayerCardToPlay.Definition.Aether > 0)
                yield return Do(new AdjustAetherAmountAction(mage, PlayerCardToPlay.Definition.Aether) { SourceCardController = PlayerCardToPlay });
            yield return GameController.Run(GameController.ResolveCardEffect(PlayerCardToPlay, mage));
        }
    }

    public class PrepSpellActivation : Activation
    {
        private BreachController[] breaches;

        public PrepSpellActivation(SpellPlayerCardController spell) : base("PrepSpell-" + spell.InstanceIdentifier) { SpellToPrep = spell; SourceCardController = spell; }
        public SpellPlayerCardController SpellToPrep { get; private set; }
        public bool IsValidBreachPlacement(BreachController breach) { return breach.OwnerMageController == SpellToPrep.OwnerTurnTakerController && breach.CanHoldSpell; }
        public void GiveInfo(BreachController[] breaches) { this.breaches = breaches; }
        internal override bool ComputeEnabled() { return GameController.BreachControllers.Any(IsValidBreachPlacement); }
        internal override void GiveDefaultInfo() { breaches = new[] { GameController.BreachControllers.First(IsValidBreachPlacement) }; base.GiveDefaultInfo(); }

        protected override IEnumerator Perform()
        {
            var breach = breaches?.FirstOrDefault(IsValidBreachPlacement);
            if (breach != null) yield return Do(new PrepSpellAction(SpellToPrep, breach) { SourceCardController = SpellToPrep });
        }
    }

    public class CastSpellActivation : Activation
    {
        private DamageTargetController target;

        public CastSpellActivation(SpellPlayerCardController spell) : base("CastSpell-" + spell.InstanceIdentifier) { SpellToCast = spell; SourceCardController = spell; }
        public CardController SpellToCast { get; private set; }
        private SpellPlayerCardController Spell { get { return (SpellPlayerCardController)SpellToCast; } }
        /// <summary>The spell is cast first and its target chosen after, when there is more than one.</summary>
        public bool DelayedTargeting { get { return true; } }
        public bool UsesDelayedTargeting { get { return true; } }
        public bool IsTargetAllowed(DamageTargetController target) { return target != null && target.IsTargettable; }
        public int? GetDamageAmountPreview(DamageTargetController target, bool includeModifiers) { return IsTargetAllowed(target) ? Spell.Definition.Damage : (int?)null; }
        public void GiveInfo(DamageTargetController target) { this.target = target; }
        internal override void GiveDefaultInfo() { target = GameController.NemesisController; base.GiveDefaultInfo(); }

        protected override IEnumerator Perform()
        {
            var mage = Mage;
            var to = IsTargetAllowed(target) ? target : null;
            var enemies = GameController.Enemies().ToList();
            if (to == null && enemies.Count == 1) to = enemies[0];
            else if (to == null && enemies.Count > 1)
                yield return GameController.Run(GameController.Choose(new Activation[] { new SelectTargetActivation(enemies, Spell.Definition.Damage, chosen => to = chosen) { SourceCardController = Spell } }));
            if (to == null) yield break;
            var cast = new CastSpellAction(Spell, to) { SourceCardController = Spell };
            yield return Do(cast);
            // the damage is the cast's: the view plays the spell's damage effect for it
            yield return Do(new DealDamageAction(Spell, to, Spell.Definition.Damage) { SourceCardController = Spell, SourceController = cast });
            Spell.PlayerCard.DamageBonus = 0;
            yield return GameController.Run(GameController.ResolveCardEffect(Spell, mage));
            yield return Do(new MoveCardAction(Spell, mage.Discard) { SourceCardController = Spell });
        }
    }

    public class SupplyPileActivation : Activation
    {
        private LocationController destination;

        public SupplyPileActivation(LocationController pile, MageController mage) : base("Gain-" + pile.Identifier) { SupplyPile = pile; MageToGainCard = mage; }
        public LocationController SupplyPile { get; private set; }
        public string Identifier { get { return SupplyPile.Identifier; } }
        public MageController MageToGainCard { get; private set; }
        public CardController PlayerCardToGain { get { return SupplyPile.TopCard; } }
        public IEnumerable<LocationController> DestinationChoices { get { return new[] { MageToGainCard.Discard }; } }
        public void GiveInfo(LocationController location) { destination = location; }
        internal override bool ComputeEnabled() { return PlayerCardToGain != null && MageToGainCard.AetherTotal >= PlayerCardToGain.Cost; }
        internal override void GiveDefaultInfo() { destination = MageToGainCard.Discard; base.GiveDefaultInfo(); }

        protected override IEnumerator Perform()
        {
            var card = PlayerCardToGain;
            if (card == null || MageToGainCard.AetherTotal < card.Cost) yield break;
            yield return Do(new AdjustAetherAmountAction(MageToGainCard, -card.Cost));
            yield return Do(new GainCardAction(card, MageToGainCard, DestinationChoices.Contains(destination) ? destination : MageToGainCard.Discard));
        }
    }

    public class BreachActivation : Activation
    {
        private bool open;

        public BreachActivation(BreachController breach) : base("Breach-" + breach.Identifier) { BreachToActivate = breach; }
        public LocationController BreachToActivate { get; private set; }
        private BreachController Breach { get { return (BreachController)BreachToActivate; } }
        private MageController Owner { get { return Breach.OwnerMageController; } }
        public bool IsValidOpen() { return !Breach.IsOpen && !Breach.IsDestroyed && Owner.AetherTotal >= Breach.OpenCost; }
        public bool IsValidFocus() { return !Breach.IsOpen && !Breach.IsDestroyed && !Breach.HasBeenFocusedThisTurn && Owner.AetherTotal >= Breach.FocusCost; }
        /// <summary>True opens the breach at once; false focuses it.</summary>
        public void GiveInfo(bool open) { this.open = open; }
        internal override bool ComputeEnabled() { return IsValidOpen() || IsValidFocus(); }
        internal override void GiveDefaultInfo() { open = !IsValidFocus(); base.GiveDefaultInfo(); }

        protected override IEnumerator Perform()
        {
            if (open && IsValidOpen())
            {
                yield return Do(new AdjustAetherAmountAction(Owner, -Breach.OpenCost.Value));
                yield return Do(new OpenBreachAction(Breach));
            }
            else if (!open && IsValidFocus())
            {
                yield return Do(new AdjustAetherAmountAction(Owner, -Breach.FocusCost.Value));
                yield return Do(new FocusBreachAction(Breach));
            }
        }
    }

    public class GainChargeActivation : Activation
    {
        public const int Cost = 2;

        public GainChargeActivation(MageController mage) : base("GainCharge-" + mage.Identifier) { MageToCharge = mage; }
        public MageController MageToCharge { get; private set; }
        public bool RequireAether { get { return true; } }
        internal override bool ComputeEnabled() { return MageToCharge.CanGainCharges && MageToCharge.AetherTotal >= Cost; }

        protected override IEnumerator Perform()
        {
            if (!ComputeEnabled()) yield break;
            yield return Do(new AdjustAetherAmountAction(MageToCharge, -Cost));
            yield return Do(new AdjustChargesAction(MageToCharge, 1));
        }
    }

    public class AbilityActivation : Activation
    {
        public AbilityActivation(MageController mage) : base("Ability-" + mage.Identifier) { MageToUseAbility = mage; }
        public MageController MageToUseAbility { get; private set; }
        internal override bool ComputeEnabled() { return MageToUseAbility.Charges >= MageToUseAbility.AbilityRequiredCharges; }

        protected override IEnumerator Perform()
        {
            yield return Do(new UseAbilityAction(MageToUseAbility));
            var targets = GameController.Enemies();
            if (targets.Any())
                yield return GameController.Run(GameController.Choose(new Activation[] { new SelectTargetActivation(targets, MageToUseAbility.Mage.Definition.AbilityDamage) }));
        }
    }

    public class DiscardPowerCardActivation : Activation
    {
        private readonly MageController mage;

        public DiscardPowerCardActivation(NemesisCardController power, MageController mage) : base("DiscardPower-" + power.InstanceIdentifier) { PowerCardWithEffect = power; SourceCardController = power; this.mage = mage; }
        public CardController PowerCardWithEffect { get; private set; }
        private NemesisCardController Power { get { return (NemesisCardController)PowerCardWithEffect; } }
        internal override bool ComputeEnabled() { return mage.AetherTotal >= Power.Definition.DiscardCost; }

        protected override IEnumerator Perform()
        {
            if (!ComputeEnabled()) yield break;
            yield return Do(new AdjustAetherAmountAction(mage, -Power.Definition.DiscardCost));
            yield return Do(new MoveCardAction(Power, GameController.NemesisController.Discard) { SourceCardController = Power });
        }
    }

    public class WhilePreppedActivation : Activation
    {
        private readonly MageController mage;

        public WhilePreppedActivation(SpellPlayerCardController spell, MageController mage) : base("WhilePrepped-" + spell.InstanceIdentifier) { SpellWithEffect = spell; SourceCardController = spell; this.mage = mage; }
        public CardController SpellWithEffect { get; private set; }
        internal override bool ComputeEnabled() { return !mage.Mage.UsedWhilePreppedThisTurn; }

        protected override IEnumerator Perform()
        {
            if (mage.Mage.UsedWhilePreppedThisTurn) yield break;
            mage.Mage.UsedWhilePreppedThisTurn = true;
            yield return Do(new AdjustAetherAmountAction(mage, 1) { SourceCardController = SpellWithEffect });
        }
    }

    public class DestroyCardActivation : Activation
    {
        public DestroyCardActivation(CardController card) : base("Destroy-" + card.InstanceIdentifier) { CardToDestroy = card; }
        public CardController CardToDestroy { get; private set; }
        protected override IEnumerator Perform() { yield return Do(new DestroyCardAction(CardToDestroy) { SourceCardController = SourceCardController }); }
    }

    public class DiscardPlayerCardActivation : Activation
    {
        public DiscardPlayerCardActivation(CardController card) : base("Discard-" + card.InstanceIdentifier) { PlayerCardToDiscard = card; }
        public CardController PlayerCardToDiscard { get; private set; }
        protected override IEnumerator Perform() { yield return Do(new DiscardCardAction(PlayerCardToDiscard) { SourceCardController = SourceCardController }); }
    }

    public class SpendChargesActivation : Activation
    {
        private readonly int amount;

        public SpendChargesActivation(MageController mage, int amount) : base("SpendCharges-" + mage.Identifier) { MageToCharge = mage; this.amount = amount; }
        public MageController MageToCharge { get; private set; }
        protected override IEnumerator Perform() { yield return Do(new AdjustChargesAction(MageToCharge, -Math.Min(amount, MageToCharge.Charges)) { SourceCardController = SourceCardController }); }
    }

    public class SelectCardActivation : SelectionActivation<CardController>
    {
        private readonly MageController mage;

        public SelectCardActivation(IEnumerable<CardController> choices, SelectCardReason reason, MageController mage) : base("SelectCard-" + reason)
        {
            CardChoices = choices.ToList();
            SelectCardReason = reason;
            this.mage = mage;
        }

        public IEnumerable<CardController> CardChoices { get; private set; }
        public SelectCardReason SelectCardReason { get; private set; }
        public int Amount { get { return 1; } }
        protected override IEnumerable<CardController> Choices { get { return CardChoices; } }

        protected override IEnumerator Perform()
        {
            if (Choice == null || !CardChoices.Contains(Choice)) yield break;
            switch (SelectCardReason)
            {
                case SelectCardReason.ReturnToHand: yield return Do(new MoveCardAction(Choice, mage.Hand) { SourceCardController = SourceCardController }); break;
                case SelectCardReason.Discard: yield return Do(new DiscardCardAction(Choice) { SourceCardController = SourceCardController }); break;
                case SelectCardReason.Destroy: yield return Do(new DestroyCardAction(Choice) { SourceCardController = SourceCardController }); break;
            }
        }
    }

    public class SelectEffectActivation : SelectionActivation<Effect>
    {
        public SelectEffectActivation(MageController mage, IEnumerable<Effect> effects) : base("SelectEffect-" + mage.Identifier) { SourceController = mage; EffectChoices = effects.ToList(); }
        public TurnTakerController SourceController { get; private set; }
        public IEnumerable<Effect> EffectChoices { get; private set; }
        public IEnumerable<CardController> AssociatedCards { get { return SourceCardController == null ? new CardController[0] : new[] { SourceCardController }; } }
        protected override IEnumerable<Effect> Choices { get { return EffectChoices; } }

        protected override IEnumerator Perform()
        {
            var mage = (MageController)SourceController;
            if (Choice?.Identifier == "Charge" && mage.CanGainCharges) yield return Do(new AdjustChargesAction(mage, 1) { SourceCardController = SourceCardController });
            else if (Choice != null) yield return Do(new AdjustAetherAmountAction(mage, 1) { SourceCardController = SourceCardController });
        }
    }

    public class SelectBreachActivation : SelectionActivation<BreachController>
    {
        public SelectBreachActivation(IEnumerable<BreachController> choices, SelectBreachReason reason) : base("SelectBreach-" + reason) { BreachChoices = choices.ToList(); SelectBreachReason = reason; }
        public IEnumerable<LocationController> BreachChoices { get; private set; }
        public SelectBreachReason SelectBreachReason { get; private set; }
        public bool IsExclusive { get { return true; } }
        protected override IEnumerable<BreachController> Choices { get { return BreachChoices.Cast<BreachController>(); } }

        protected override IEnumerator Perform()
        {
            if (Choice != null && BreachChoices.Contains(Choice) && !Choice.IsOpen)
                yield return Do(new FocusBreachAction(Choice) { SourceCardController = SourceCardController });
        }
    }

    public class SelectTargetActivation : SelectionActivation<DamageTargetController>
    {
        private readonly Action<DamageTargetController> targetChosen;

        /// <summary>Deals the damage to the chosen target, or, given targetChosen, only hands the choice on (a spell's target).</summary>
        public SelectTargetActivation(IEnumerable<DamageTargetController> choices, int damage, Action<DamageTargetController> targetChosen = null) : base("SelectTarget")
        {
            TargetChoices = choices.ToList();
            DamageAmount = damage;
            this.targetChosen = targetChosen;
        }
        public IEnumerable<DamageTargetController> TargetChoices { get; private set; }
        public int DamageAmount { get; private set; }
        public int? GetDamageAmountPreview(DamageTargetController target, bool includeModifiers) { return TargetChoices.Contains(target) ? DamageAmount : (int?)null; }
        protected override IEnumerable<DamageTargetController> Choices { get { return TargetChoices; } }

        protected override IEnumerator Perform()
        {
            if (Choice == null || !TargetChoices.Contains(Choice)) yield break;
            if (targetChosen != null) targetChosen(Choice);
            else yield return Do(new DealDamageAction(SourceCardController ?? (object)Mage, Choice, DamageAmount) { SourceCardController = SourceCardController });
        }
    }

    public class SelectTurnTakerActivation : SelectionActivation<TurnTakerController>
    {
        public SelectTurnTakerActivation(IEnumerable<TurnTakerController> choices, SelectTurnTakerReason reason, int amount) : base("SelectTurnTaker-" + reason)
        {
            TurnTakerChoices = choices.ToList();
            SelectTurnTakerReason = reason;
            Amount = amount;
        }

        public IEnumerable<TurnTakerController> TurnTakerChoices { get; private set; }
        public SelectTurnTakerReason SelectTurnTakerReason { get; private set; }
        public int? Amount { get; private set; }
        protected override IEnumerable<TurnTakerController> Choices { get { return TurnTakerChoices; } }

        protected override IEnumerator Perform()
        {
            if (Choice == null || !TurnTakerChoices.Contains(Choice)) yield break;
            if (SelectTurnTakerReason == SelectTurnTakerReason.Life) yield return Do(new GainLifeAction(Choice, Amount ?? 0) { SourceCardController = SourceCardController });
            else yield return Do(new DealDamageAction(SourceCardController, Choice, Amount ?? 0) { SourceCardController = SourceCardController });
        }
    }
}
