/// <summary>
/// Numbers character outfits from 1 to 27, with None at 0 and Max at 28; names are grouped by
/// prefix into RAW shirts 1 to 8, SD shirts 9 to 16 and sweaters 17 to 27. Max equals the entry
/// count including None.
/// </summary>
public enum eCharOutFitIDs
{
    None = 0,
    RAW_Shirt_RomanReigns = 1,
    RAW_Shirt_SethRollins = 2,
    RAW_Shirt_DeanAmbrose = 3,
    RAW_Shirt_FinnBalor = 4,
    RAW_Shirt_BraunStrowman = 5,
    RAW_Shirt_KevinOwens = 6,
    RAW_Shirt_EliasSamson = 7,
    RAW_Shirt_BaronCorbin = 8,
    SD_Shirt_AjStyles = 9,
    SD_Shirt_DanielBryan = 10,
    SD_Shirt_RandyOrton = 11,
    SD_Shirt_TheMiz = 12,
    SD_Shirt_SinsukeNakamura = 13,
    SD_Shirt_Rusev = 14,
    SD_Shirt_JeffHardy = 15,
    SD_Shirt_ShaneMcmahon = 16,
    Sweater_FinnBalor = 17,
    Sweater_BraunStrowman = 18,
    Sweater_SethRollins = 19,
    Sweater_AjStyles = 20,
    Sweater_RondaRousey = 21,
    Sweater_AlexaBliss = 22,
    Sweater_SashaBanks = 23,
    Sweater_BeckyLynch = 24,
    Sweater_EddieGuerrero = 25,
    Sweater_RazorRamon = 26,
    Sweater_UltimateWarrior = 27,
    Max = 28
}
