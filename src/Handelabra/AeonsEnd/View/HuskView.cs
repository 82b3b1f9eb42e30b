/*
 * One husk slot that swaps between an empty placeholder and a damage target view showing the
 * husk's life.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class HuskView : BaseView
    {
        public GameObject EmptyView;
        public DamageTargetView TargetView;

        public void ShowTarget(bool show, DamageTargetController target)
        {
            EmptyView.SetActive(!show);
            TargetView.gameObject.SetActive(show);
            // Reconfigures only when showing a non-null target; hiding leaves the old target data
            // in place.
            if(target != null && show)
            {
                TargetView.Configure(target);
                TargetView.LifeLabel.text = target.Life.ToString();
            }
        }
    }
}
