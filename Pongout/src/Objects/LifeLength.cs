/*
 * Names three life lengths, each backed by an integer: 125, 150 or 175.
 */
namespace Pongout.Objects
{
    enum LifeLength
    {
        Short = 125,
        Middle = 150,
        Long = 175,
    }
}
