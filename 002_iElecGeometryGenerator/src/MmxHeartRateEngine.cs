/*
 * Heart-rate engine whose constructor fixes its name, class id and zero flags, and takes only the
 * reference id from the caller.
 */
namespace iElecGeometryGenerator
{
    public class MmxHeartRateEngine : MmxEngine
    {
        public MmxHeartRateEngine(int myRefId)
        {
            //{42B25590-3F6D-47AF-97EC-B64BD0460525}
            this.EngineName = "Heart Rate Engine01";
            this.EngineFlags = 0;
            this.ClsId = "{42B25590-3F6D-47AF-97EC-B64BD0460525}";
            this.RefId = myRefId;
        }

    }
}
