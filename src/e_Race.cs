/// <summary>
/// Card races, as numbered in the card data.
/// </summary>
public enum e_Race
{
    cRace_Human = 1,
    cRace_Elf,
    cRace_Dwarf,
    cRace_Orc
}
