/*
 * Serializable data-contract record that pairs a numeric ID and a name with a list of feature
 * points.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Elnotra.Model
{
    [Serializable]
    [DataContract]
    public class CurveNameID
    {
        [DataMember]
        public long ID;

        [DataMember]
        public List<FeatPoint> Points;

        [DataMember]
        public string Name;
    }
}
