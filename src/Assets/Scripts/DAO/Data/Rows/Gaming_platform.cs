namespace DAO
{
    public class Gaming_platform : Row
    {
        /// <summary>
        /// The members take implicit values, from Console = 0 up to Service = 4. Platform_type is a
        /// long, so cast before comparing it with these members.
        /// </summary>
        public enum TypeofPlatform
        {
            Console,
            Tablet,
            Mobile,
            PC,
            Service
        }

        public string Name;
        public long Platform_type;
        public long Is_mobile;
        public long Id_company;
        public float Anounce_date;
        public float Launch_date;
        public float Anounce_retire_date;
        public float Retire_date;
        public float Price;
        public float Traction;
    }

    public class Gaming_platforms : Rows<Gaming_platform> { }
}
