/*
 * Three fight gender values with implicit numbers: MALE 0, FEMALE 1 and MIX 2.
 */
namespace Gameplay
{
    public enum eFightGender
    {
        MALE,
        FEMALE,
        MIX
    }
}
