/*
 * The member names show and purchase are lowercase, so their ToString output is lowercase too.
 */
namespace FullMetalMonsters.Core
{
    public enum OfferAction
    {
        show,
        purchase
    }
}
