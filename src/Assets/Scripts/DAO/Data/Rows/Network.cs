/*
 * A Row with a Name, a float Cpm, Req_min_subs, Strike_protection and four Cond_..._month fields,
 * plus its Rows collection.
 */
namespace DAO
{
    public class Network : Row
    {
        public string Name;
        public float Cpm;
        public long Req_min_subs;
        public long Strike_protection;
        public long Cond_views_month;
        public long Cond_subs_month;
        public long Cond_events_month;
        public long Cond_encargos_month;
    }

    public class Networks : Rows<Network>
    {
    }
}
