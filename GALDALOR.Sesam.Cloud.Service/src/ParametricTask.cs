/*
 * A task whose named properties are varied over ranges of values. Each variation pairs a property
 * name with a range, and a range yields its values either from an explicit list or by stepping
 * through an interval.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    public class ParametricTask : CloudTask
    {
        [DataMember]
        public List<ParametricVariation> Variations { get; set; }
    }

    [DataContract]
    [KnownType(typeof(EnumeratedRange))]
    [KnownType(typeof(IntervalRange))]
    public class ParametricVariation
    {
        [DataMember]
        public string PropertyName { get; set; }
        [DataMember]
        public ParametricRange Range { get; set; }
    }

    [DataContract]
    public abstract class ParametricRange
    {
        abstract public IEnumerable<double> GetValues();
    }

    [DataContract]
    public class EnumeratedRange : ParametricRange
    {
        [DataMember]
        public List<double> Values { get; set; }

        override public IEnumerable<double> GetValues()
        {
            // Returns the stored list itself, so its order and any duplicates come through
            // unchanged.
            return Values;
        }
    }

    [DataContract]
    public class IntervalRange : ParametricRange
    {
        [DataMember]
        public double LowerBound { get; set; }

        [DataMember]
        public double UpperBound { get; set; }

        [DataMember]
        public double VariationStep { get; set; }

        public override IEnumerable<double> GetValues()
        {
            // Both bounds are inclusive: LowerBound 0, UpperBound 1 and VariationStep 0.25 yield
            // 0, 0.25, 0.5, 0.75, 1; if LowerBound exceeds UpperBound nothing is yielded.
            for (var val = LowerBound; val <= UpperBound; val += VariationStep)
                yield return val;
        }
    }
}
