/*
 * Damage adjustments get a view with nothing added to GameActionView.
 */
namespace Handelabra.AeonsEnd.View
{
    public class AdjustDamageActionView: GameActionView
    {
    }
}
