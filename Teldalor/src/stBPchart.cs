/*
 * Result of setSource2BP: blood-pressure items plus the per-day maximum count.
 */
using PCLinkMSChart;
using System.Collections.Generic;

namespace Teldalor
{
    public class stBPchart
    {
        public int i1DayMaxCount;
        public List<BPDataStruct> retList = new List<BPDataStruct>();
    }
}
