/*
 * Lists three life states, Active, Dying and Spawning, with implicit values 0, 1 and 2.
 */
namespace Pongout.Objects
{
    enum LifeState
    {
        Active,
        Dying,
        Spawning
    }
}
