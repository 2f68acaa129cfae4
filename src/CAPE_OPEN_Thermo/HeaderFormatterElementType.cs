/*
 * Defines seven element kinds with explicit values zero through six, in declaration order.
 */
namespace CAPE_OPEN_Thermo
{
    public enum HeaderFormatterElementType { Property = 0, Phase = 1, Phase2 = 2, Compound = 3, DerivCompound = 4, DerivPhase = 5, UnitOfMeasure = 6 }
}
