/*
 * A task that carries a collection of child tasks together with a group state and a reduction
 * flag. The constructor starts every group empty, UnMapped and without reduction, while equality
 * and hashing look only at the child tasks.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Linq;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    [KnownType(typeof(ParametricTask))]
    public class CloudTaskGroup : CloudTask, IEquatable<CloudTaskGroup>
    {


        public enum  State{UnMapped=0,ReadyForReduction,Reduced,Faulted};
        //Constructor

        public CloudTaskGroup()
        {
            Tasks = new ObservableCollection<CloudTask>();
            RunReductionTask = false;
            GroupState = State.UnMapped;

        }


        // Fields
        private int groupNumber;
        private State groupState;
        private bool runReductionTask;

        // Properties
        [DataMember]
        public ObservableCollection<CloudTask> Tasks { get; set; }

        /// <summary>
        /// GroupNumber has no DataMember attribute, so it is not carried when the group is
        /// serialized and arrives as 0.
        /// </summary>
        public int GroupNumber
        {
            get { return groupNumber; }
            set { groupNumber = value; }
        }

        [DataMember]
        public State GroupState
        {
            get { return groupState; }
            set { groupState = value; }
        }

        [DataMember]
        public bool RunReductionTask
        {
            get { return runReductionTask; }
            set { runReductionTask = value; }
        }


        #region IEquatable<CloudTaskGroup> Members

        public bool Equals(CloudTaskGroup other)
        {
            // Only the Tasks are compared, in order; the inherited task id, user and properties
            // don't affect whether two groups are equal.
            return ReferenceEquals(Tasks, other.Tasks) || Tasks.SequenceEqual(other.Tasks);
        }

        public override bool Equals(object obj)
        {
            CloudTaskGroup cg = obj as CloudTaskGroup;
            return cg == null ? false : Equals(cg);
        }

        public override int GetHashCode()
        {
            int hash = int.MinValue;
            // XOR makes the hash independent of task order; an empty group hashes to int.MinValue.
            foreach (var t in Tasks)
                hash ^= t.GetHashCode();

            return hash;
        }

        #endregion
    }
}
