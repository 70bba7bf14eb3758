/*
 * Declares an empty class with no fields or methods.
 */
namespace Assets.Scripts
{
    class Human
    {
    }
}
