/*
 * Result of the MP and thermometer builders: items plus per-day maximum count.
 */
using PCLinkMSChart;
using System.Collections.Generic;

namespace Teldalor
{
    public class stTOchart
    {
        public int i1DayMaxCount;
        public List<MPDataStruct> retList = new List<MPDataStruct>();
    }
}
