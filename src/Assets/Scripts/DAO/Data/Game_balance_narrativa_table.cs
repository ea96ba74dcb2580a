/*
 * Holds the narrative balance values that Balance_table reads from
 * Resources/Data/Game_balance_narrativa; DAOExcel.Game_balance_narrativa is the shared instance.
 */
namespace DAO
{
    public class Game_balance_narrativa_table : Balance_table
    {
        /// <summary>
        /// The names mix cases and must be copied exactly in the file's first cells, because
        /// GetField matches case-sensitively. A renamed field silently stays null.
        /// </summary>
        public long? Blackberry_PresentationDiscount;
        /// <summary>
        /// Every field here, the Id and Cost ones alike, takes only whole numbers. A line such as
        /// Casa1_CostFeria,12.5 fails the long parse and leaves the field null.
        /// </summary>
        public long? Casa1_ConciertoId;
        public long? Casa1_ConciertoSongId;
        public long? Casa1_CostConcierto;
        public long? Casa1_CostFeria;
        public long? Casa1_CostRestaurante;
        public long? Casa1_DiasEsperaEncargo;
        public long? Casa1_DiasEsperaEvento;
        public long? Casa1_EngargoDias;
        public long? Casa1_EngargoId_Cocina;
        public long? Casa1_EngargoId_Gaming;
        public long? Casa1_EngargoId_Music;
        public long? Casa1_FeriaId;
        public long? Casa1_RestauranteId;
        public long? Casa2_CostPresentacion;
        public long? Casa2_MinblackberryPublications;
        public long? Casa2_PresentacionSumaDias;
        public long? Casa3_MinVideosTo_NewHouse;
        public long? Casa3_MinVideosTo_NewPC;
        public long? Casa3_PrecioPC;
        public long? Casa4_CostPresentacion;
        public long? Casa4_MinSelfiesMade;
        public long? Casa4_PresentacionSumaDias;
        public long? Casa5_ConciertoDiasDelay;
        public long? Casa5_ConciertoId;
        public long? Casa5_ConciertoScoreToBeat;
        public long? Casa5_CostPresentacion;
        public long? Casa5_RestauranteDiasDelay;
        public long? Casa5_RestauranteId;
        public long? Casa6_ConciertoScoreToBeat;
        public long? Casa6_RestauranteDiasDelay;
        public long? IPhone_PresentationDiscount;
        public long? RequisitoSubscriptores_IrCasa3;
        public long? RequisitoSubscriptores_IrCasa5;
        public long? RequisitoSubscriptores_MiConcierto;
        public long? RequisitoSubscriptores_MiRestaurante;
        public long? RequisitoSubscriptores_PrimerEncargo;

        /// <summary>
        /// Field initializers, if added, would run before this base call and so act as defaults
        /// that the file overrides.
        /// </summary>
        public Game_balance_narrativa_table() : base("Game_balance_narrativa")
        {
        }
    }
}
