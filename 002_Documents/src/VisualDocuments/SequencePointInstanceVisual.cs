/*
 * Display state for one sequence point: it pairs the static SequencePoint with the execution
 * instance currently shown for it, if any, and a style for drawing its characters. A new visual
 * starts with no instance and the Simple style; callers change both through the setters.
 */
using Documents.ProfilerDocuments;

namespace Documents.VisualDocuments
{
    public enum CharacterStyle
    {
        Simple,
        Visited,
        Current,
        Undefined
    }

    public class SequencePointInstanceVisual
    {
        private SequencePoint _BaseSequencePoint;
        /// <summary>
        /// Stays null until a caller assigns an instance, so readers must handle a sequence point
        /// with no execution shown.
        /// </summary>
        private SequencePointInstance _ActualInstance;
        private CharacterStyle _CharStyle;

        public SequencePointInstanceVisual(SequencePoint baseSequencePoint)
        {
            _BaseSequencePoint = baseSequencePoint;
            _ActualInstance = null;
            _CharStyle = CharacterStyle.Simple;
        }

        public SequencePoint BaseSequencePoint
        {
            get { return _BaseSequencePoint; }
        }

        public SequencePointInstance ActualInstance
        {
            get { return _ActualInstance; }
            set { _ActualInstance = value; }
        }

        public CharacterStyle CharStyle
        {
            get { return _CharStyle; }
            set { _CharStyle = value; }
        }
    }
}
