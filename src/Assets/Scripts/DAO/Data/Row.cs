namespace DAO
{
    // A row of one of the game's tables: static data read from Resources/Data/<Table>.csv, saved data kept in
    // memory and written to the save slots by SaveGameDataManager.
    public abstract class Row
    {
        public long Id;

        public void Save()
        {
            Database.Save(this);
        }

        public void Delete()
        {
            Database.Delete(this);
        }

        public Row Copy()
        {
            return (Row)MemberwiseClone();
        }
    }
}
