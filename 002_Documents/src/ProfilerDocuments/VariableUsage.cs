/*
 * Models a single read or write of a local, an argument or a field seen during profiling. The
 * abstract base holds the shared facts: value or reference class, runtime type name, ToString
 * text, an optional reference hash code and the defining instance. Each subclass adds a slot
 * number or a field id. Equality is value-based. Two usages match when they have the same kind,
 * class, runtime type, hash code and subclass number, and both point to the very same defining
 * SequencePointInstance. UsageType and OutputToString are ignored, and VarDefSliceStore relies on
 * this Equals to find its keys.
 */
using System;

namespace Documents.ProfilerDocuments
{
    /// <summary>
    /// None = -1 pushes the real kinds to 0, 1 and 2. An unassigned field of this type therefore
    /// defaults to Local, not None, and the same holds for Usage and Reference in the next two
    /// enums.
    /// </summary>
    public enum VariableOccurence
    {
        None = -1,
        Local,
        Argument,
        Field
    }

    public enum UsageType
    {
        None = -1,
        Usage,
        Definition
    }

    public enum VariableClass
    {
        None = -1,
        Reference,
        Value
    }

    public abstract class VariableUsage
    {
        private VariableOccurence _VariableOccurence;
        /// <summary>
        /// These are protected, but _VariableOccurence stays private and is fixed by each subclass
        /// constructor.
        /// </summary>
        protected VariableClass _VariableClass;
        protected UsageType _UsageType;
        protected string _RuntimeType;
        protected string _OutputToString;
        /// <summary>
        /// Null means no hash code was recorded. Equals compares the nullable values, so two nulls
        /// are equal and null never equals a number.
        /// </summary>
        protected int? _ReferenceHashCode;
        protected SequencePointInstance _DefiningSequencePoint;

        public VariableUsage(VariableOccurence variableOccurence, VariableClass variableClass, UsageType usageType, string runtimeType, string outputToString, int? referenceHashCode, SequencePointInstance definingSequencePoint)
        {
            _VariableOccurence = variableOccurence;
            _VariableClass = variableClass;
            _UsageType = usageType;
            _RuntimeType = runtimeType;
            _OutputToString = outputToString;
            _ReferenceHashCode = referenceHashCode;
            _DefiningSequencePoint = definingSequencePoint;
        }

        /// <summary>
        /// Reached through the subclass overrides after they have checked obj's type, so o is not
        /// null there. Called directly with something that is not a VariableUsage, the cast yields
        /// null and the field access throws NullReferenceException. ReferenceEquals on the defining
        /// instance means usages from different executions never match, even when every other field
        /// agrees.
        /// </summary>
        public override bool Equals(object obj)
        {
            VariableUsage o = obj as VariableUsage;

            return ((_VariableOccurence == o._VariableOccurence)
                && (_VariableClass == o.VariableClass)
                && (_RuntimeType == o._RuntimeType)
                && (ReferenceHashCode == o.ReferenceHashCode)
                && Object.ReferenceEquals(_DefiningSequencePoint, o._DefiningSequencePoint));
        }

        public SequencePointInstance DefiningSequencePoint
        {
            get { return _DefiningSequencePoint; }
        }

        public int? ReferenceHashCode
        {
            get { return _ReferenceHashCode; }
        }

        public string RuntimeType
        {
            get { return _RuntimeType; }
        }

        public string OutputToString
        {
            get { return _OutputToString; }
        }

        public UsageType UsageType
        {
            get { return _UsageType; }
        }

        public VariableClass VariableClass
        {
            get { return _VariableClass; }
        }


    }


    public class LocalVariableUsage : VariableUsage
    {
        private int _Number;


        public LocalVariableUsage(int number, VariableClass variableClass, UsageType usageType, string runtimeType, string outputToString, int? referenceHashCode, SequencePointInstance definingSequencePoint)
            : base(VariableOccurence.Local, variableClass, usageType, runtimeType, outputToString, referenceHashCode, definingSequencePoint)
        {
            _Number = number;
        }

        public int Number
        {
            get { return _Number; }
        }

        /// <summary>
        /// The as-cast returns null for any other subclass, so a local never equals an argument
        /// that has the same number.
        /// </summary>
        public override bool Equals(object obj)
        {
            LocalVariableUsage o = obj as LocalVariableUsage;

            if (o == null)
                return false;
            else
                return base.Equals(o)
                  && (_Number == o._Number);
        }
    }

    public class ArgumentVariableUsage : VariableUsage
    {
        private int _Number;


        public ArgumentVariableUsage(int number, VariableClass variableClass, UsageType usageType, string runtimeType, string outputToString, int? referenceHashCode, SequencePointInstance definingSequencePoint)
            : base(VariableOccurence.Argument, variableClass, usageType, runtimeType, outputToString, referenceHashCode, definingSequencePoint)
        {
            _Number = number;
        }

        public int Number
        {
            get { return _Number; }
        }

        /// <summary>
        /// Same pattern as LocalVariableUsage: a cross-type comparison returns false before the
        /// base fields are checked.
        /// </summary>
        public override bool Equals(object obj)
        {
            ArgumentVariableUsage o = obj as ArgumentVariableUsage;

            if (o == null)
                return false;
            else
                return base.Equals(o)
                  && (_Number == o._Number);
        }
    }

    public class FieldVariableUsage : VariableUsage
    {
        private int _Id;


        public FieldVariableUsage(int id, VariableClass variableClass, UsageType usageType, string runtimeType, string outputToString, int? referenceHashCode, SequencePointInstance definingSequencePoint)
            : base(VariableOccurence.Field, variableClass, usageType, runtimeType, outputToString, referenceHashCode, definingSequencePoint)
        {
            _Id = id;
        }

        public int Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// Id here plays the role that Number plays in the other two subclasses.
        /// </summary>
        public override bool Equals(object obj)
        {
            FieldVariableUsage o = obj as FieldVariableUsage;

            if (o == null)
                return false;
            else
                return base.Equals(o)
                  && (_Id == o._Id);
        }
    }
}
