// The steps of the first house's story of the music and cooking channels, as Narrativa numbers them.
public class VideosDAO
{
    public enum EPasos
    {
        PrimerasCancionesEInstrumentos = 4,
        GrabarPrimerasCanciones = 7,
        FinCasaPop = 8
    }
}
