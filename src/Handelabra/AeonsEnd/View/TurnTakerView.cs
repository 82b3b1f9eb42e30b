/*
 * Binds one turn taker's controller to its on-screen panel. Configure copies the title, life,
 * sprites and story text into the UI, and registers each shown deck, discard and play area view
 * against its location controller in _locationViews. FindLocationView and FindCardView then map
 * engine objects back to views through that dictionary, so those lookups depend on Configure
 * having run. The select-effect pair builds one choice button per effect under a shared parent and
 * later tears them down, and SetupShowFull attaches the full-view behaviour to the same game
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class TurnTakerView : BaseView
    {
        public Image MainImage;
        public Image[] GlowImages;
        public SpriteAtlas MainImageAtlas;
        public TextMeshProUGUI LifeLabel;
        public TextMeshProUGUI NameLabel;

        public DeckView DeckView;
        public DiscardView DiscardView;
        public PlayAreaView PlayAreaView;

        public TextMeshProUGUI StoryLabel;

        public Transform SelectEffectButtonParent;
        public SelectEffectButton SelectEffectButtonPrefab;
        public CanvasGroup SelectEffectCanvasGroup;

        public Image BackgroundImage;
        public SpriteAtlas BackgroundImageAtlas;

        public Graphic[] PreventClickThrough;

        /// <summary>
        /// Excluded from Unity serialization, so the controller reference exists only at runtime
        /// once Configure has stored it.
        /// </summary>
        [NonSerialized]
        private TurnTakerController _ttc;

        public TurnTakerController TurnTakerController { get { return _ttc; } }

        public virtual void Configure(TurnTakerController ttc, bool hideCardLocations = false)
        {
            _ttc = ttc;

            // Cleared first so that reconfiguring for another turn taker drops the previous
            // locations instead of mixing both into later lookups.
            _locationViews.Clear();

            // WHO
            if(NameLabel != null)
            {
                NameLabel.text = ttc.Title;
            }
            if(LifeLabel != null)
            {
                LifeLabel.text = string.Format("{0}", ttc.Life);
                // Life is nullable: a turn taker without life keeps the label but makes it fully
                // transparent rather than disabling it.
                LifeLabel.alpha = ttc.Life.HasValue ? 1 : 0;
            }

            // PAINTING
            if(MainImage != null && MainImageAtlas != null)
            {
                MainImage.sprite = CustomizeHelper.GetSkinnableSprite(MainImageAtlas, ttc.Identifier, null);
                // Glow and background sprites are looked up by the identifier plus a fixed suffix,
                // so an identifier X uses sprites XGlow and XBackground. Glow sprites come from
                // the main atlas, so they are only set when that atlas is assigned.
                if(GlowImages != null)
                {
                    foreach(Image image in GlowImages)
                    {
                        image.sprite = MainImageAtlas.GetSprite(ttc.Identifier + "Glow");
                    }
                }
            }
            if(BackgroundImage != null && BackgroundImageAtlas != null)
            {
                BackgroundImage.sprite = BackgroundImageAtlas.GetSprite(ttc.Identifier + "Background");
            }

            // DECK VIEWS
            if(DeckView != null)
            {
                // With hideCardLocations, all three location views are deactivated and left out of
                // _locationViews, so FindLocationView returns null for those locations and
                // FindCardView cannot find cards in them.
                if(!hideCardLocations)
                {
                    DeckView.Configure(ttc.Deck);
                    _locationViews[ttc.Deck] = DeckView;
                }
                else
                {
                    DeckView.gameObject.SetActive(false);
                }
            }

            if(DiscardView != null)
            {
                if (!hideCardLocations)
                {
                    DiscardView.Configure(ttc.Discard);
                    _locationViews[ttc.Discard] = DiscardView;
                }
                else
                {
                    DiscardView.gameObject.SetActive(false);
                }
            }

            if(PlayAreaView != null)
            {
                if (!hideCardLocations)
                {
                    PlayAreaView.Configure(ttc.PlayArea);
                    _locationViews[ttc.PlayArea] = PlayAreaView;
                }
                else
                {
                    PlayAreaView.gameObject.SetActive(false);
                }
            }

            // STORY
            if(StoryLabel != null)
            {
                // Story paragraphs are joined with a blank line between each pair before template
                // replacement.
                string body = ttc.StoryBody.ToRecursiveString(Environment.NewLine + Environment.NewLine);
                StoryLabel.text = TextHelper.ReplaceTemplates(body);
            }
        }

        /// <summary>
        /// Looks first in the view registered for the card's owner location, then falls back to
        /// every other registered view in dictionary order, returning the first match or null.
        /// </summary>
        public CardView FindCardView(CardController card)
        {
            CardView result = null;
            LocationView locationView = FindLocationView(card.OwnerLocationController);
            if(locationView != null)
            {
                result = locationView.FindCardView(card);
            }

            // It's possible we could not find the right card view using the card.OwnerLocationController, so let's try to find it using any other location.
            if (!result)
            {
                foreach (LocationView otherLocationView in _locationViews.Values)
                {
                    // The owner's view was already searched, so it is skipped here.
                    if (otherLocationView != locationView)
                    {
                        result = otherLocationView.FindCardView(card);
                        if (result != null)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        public LocationView FindLocationView(LocationController location)
        {
            LocationView result = null;
            if (_locationViews.ContainsKey(location))
            {
                result = _locationViews[location];
            }
            return result;
        }

        /// <summary>
        /// The sound plays only for gains; a zero or negative adjustment just updates the label.
        /// </summary>
        public void AdjustLife(int adjustment)
        {
            if(adjustment > 0)
            {
                EffectsHelper.PlayEffect("GainLife");
            }
            if(LifeLabel != null)
            {
                LifeLabel.AdjustNumber(adjustment);
            }
        }

        public void SetupShowFull(FullCardPanel fullCardPanel, Func<TurnTakerController, IEnumerable<TurnTakerController>> context)
        {
            // Reuses an existing ShowFullTurnTaker, so repeated calls rewire the same component
            // instead of stacking copies.
            ShowFullTurnTaker showFull = this.GetComponent<ShowFullTurnTaker>();
            if (showFull == null)
            {
                showFull = this.gameObject.AddComponent<ShowFullTurnTaker>();
            }

            showFull.FullCardPanel = fullCardPanel;
            showFull.MainView = this;
            showFull.Context = context;
        }

        /// <summary>
        /// Instantiates one button per effect choice, and each button's callback captures its own
        /// choice, so a click reports exactly that effect to completionHandler. A missing parent or
        /// prefab logs an error and pauses the editor through Debug.Break instead of throwing.
        /// </summary>
        public void ActivateForSelectEffect(SelectEffectActivation activation, Action<Effect> completionHandler)
        {
            if(SelectEffectButtonParent != null && SelectEffectButtonPrefab != null)
            {
                foreach(Effect choice in activation.EffectChoices)
                {
                    SelectEffectButton button = UnityEngine.Object.Instantiate(SelectEffectButtonPrefab, SelectEffectButtonParent);
                    button.gameObject.SetActive(true);
                    button.Configure(activation, choice, () => { completionHandler(choice); });
                }
            }
            else
            {
                Debug.LogError("Turn taker view cannot activate for select effect!", this);
                Debug.Break();
            }
        }

        /// <summary>
        /// Calls DestroyAllChildren on SelectEffectButtonParent, the parent the
        /// ActivateForSelectEffect buttons were created under. The same error-and-pause path runs
        /// when the parent is missing.
        /// </summary>
        public void DeactivateForSelectEffect(SelectEffectActivation activation)
        {
            if(SelectEffectButtonParent != null)
            {
                SelectEffectButtonParent.DestroyAllChildren();
            }
            else
            {
                Debug.LogError("Turn taker view cannot deactivate for select effect!", this);
                Debug.Break();
            }
        }

        // protected members
        [NonSerialized]
        protected Dictionary<LocationController, LocationView> _locationViews = new Dictionary<LocationController, LocationView>();
    }
}
