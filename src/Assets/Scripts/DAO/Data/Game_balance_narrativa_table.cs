namespace DAO
{
    public class Game_balance_narrativa_table : Balance_table
    {
        public Balance_value Blackberry_PresentationDiscount;
        public Balance_value Casa1_ConciertoId;
        public Balance_value Casa1_ConciertoSongId;
        public Balance_value Casa1_CostConcierto;
        public Balance_value Casa1_CostFeria;
        public Balance_value Casa1_CostRestaurante;
        public Balance_value Casa1_DiasEsperaEncargo;
        public Balance_value Casa1_DiasEsperaEvento;
        public Balance_value Casa1_EngargoDias;
        public Balance_value Casa1_EngargoId_Cocina;
        public Balance_value Casa1_EngargoId_Gaming;
        public Balance_value Casa1_EngargoId_Music;
        public Balance_value Casa1_FeriaId;
        public Balance_value Casa1_RestauranteId;
        public Balance_value Casa2_CostPresentacion;
        public Balance_value Casa2_MinblackberryPublications;
        public Balance_value Casa2_PresentacionSumaDias;
        public Balance_value Casa3_MinVideosTo_NewHouse;
        public Balance_value Casa3_MinVideosTo_NewPC;
        public Balance_value Casa3_PrecioPC;
        public Balance_value Casa4_CostPresentacion;
        public Balance_value Casa4_MinSelfiesMade;
        public Balance_value Casa4_PresentacionSumaDias;
        public Balance_value Casa5_ConciertoDiasDelay;
        public Balance_value Casa5_ConciertoId;
        public Balance_value Casa5_ConciertoScoreToBeat;
        public Balance_value Casa5_CostPresentacion;
        public Balance_value Casa5_RestauranteDiasDelay;
        public Balance_value Casa5_RestauranteId;
        public Balance_value Casa6_ConciertoScoreToBeat;
        public Balance_value Casa6_RestauranteDiasDelay;
        public Balance_value IPhone_PresentationDiscount;
        public Balance_value RequisitoSubscriptores_IrCasa3;
        public Balance_value RequisitoSubscriptores_IrCasa5;
        public Balance_value RequisitoSubscriptores_MiConcierto;
        public Balance_value RequisitoSubscriptores_MiRestaurante;
        public Balance_value RequisitoSubscriptores_PrimerEncargo;

        public Game_balance_narrativa_table() : base("Game_balance_narrativa")
        {
        }
    }
}
