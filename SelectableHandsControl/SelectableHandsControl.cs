/*
 * Draws two hands as a WPF user control and keeps a state per finger (Captured, Mandatory or
 * Avaiable), painting each finger's Path from that state and the colour properties. A mouse-down
 * on a finger, or ClickFinger raising one in code, assigns SelectedFinger, whose setter runs
 * ProcessFingerSelectionChange before the handler raises OnFingerClick. In Capture mode the chosen
 * finger takes SelectedColor and PaintFingers repaints the rest, while hover handlers tint
 * unselected fingers grey. In Selection mode a click instead toggles the finger in
 * MandatoryFingersSelection and shows or hides its mandatory tick. Every method shares the
 * fingerState dictionary and four maps from finger ID to visual element, which the constructor
 * fills before any painting reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SelectableHandsControl
{
    /// <summary>
    /// Interaction logic for SelectableHands.xaml
    /// </summary>
    public partial class SelectableHands : UserControl
    {
        /// <summary>
        /// PalmColor, CapturedColor, AvailableColor and MandatoryColor all default to the same RGB
        /// value, so with defaults only SelectedColor (alpha 70 of 255) and the hover grey stand
        /// out.
        /// </summary>
        public static readonly DependencyProperty PalmColorProperty =
            DependencyProperty.Register("PalmColor", typeof(Color), typeof(SelectableHands), new PropertyMetadata(Color.FromRgb(233, 239, 242)));

        public static readonly DependencyProperty CapturedColorProperty =
            DependencyProperty.Register("CapturedColor", typeof(Color), typeof(SelectableHands), new PropertyMetadata(Color.FromRgb(233, 239, 242)));

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(SelectableHands), new PropertyMetadata(Color.FromArgb(70, 226, 102, 97)));

        public static readonly DependencyProperty AvailableColorProperty =
            DependencyProperty.Register("AvailableColor", typeof(Color), typeof(SelectableHands), new PropertyMetadata(Color.FromRgb(233, 239, 242)));

        public static readonly DependencyProperty MandatoryColorProperty =
           DependencyProperty.Register("MandatoryColor", typeof(Color), typeof(SelectableHands), new PropertyMetadata(Color.FromRgb(233, 239, 242)));

        public static readonly DependencyProperty SelectedFingerProperty =
                    DependencyProperty.Register("SelectedFinger", typeof(FINGERID), typeof(SelectableHands), new PropertyMetadata(FINGERID.UNKNOWN));

        public static readonly DependencyProperty CapturedFingersProperty =
                           DependencyProperty.Register("CapturedFingers", typeof(List<FINGERID>), typeof(SelectableHands), new PropertyMetadata(new List<FINGERID>()));

        /// <summary>
        /// HandMode is read on every hover and selection change, so switching it takes effect on
        /// the next event without a repaint.
        /// </summary>
        public static readonly DependencyProperty HandModeProperty =
                          DependencyProperty.Register("HandMode", typeof(HANDMODE), typeof(SelectableHands), new PropertyMetadata(HANDMODE.Capture));


        /// <summary>
        /// After construction this holds an entry for every FINGERID value including UNKNOWN, so
        /// indexer reads never miss for an enum value.
        /// </summary>
        private Dictionary<FINGERID, FINGERSTATE> fingerState;

        /// <summary>
        /// Each of these maps holds only the ten real fingers; UNKNOWN has no entry, so indexing
        /// any of them with UNKNOWN throws KeyNotFoundException.
        /// </summary>
        private Dictionary<FINGERID, Path> mapFingerIDPath;
        private Dictionary<FINGERID, Image> mapFingerIDTick;
        private Dictionary<FINGERID, Image> mapFingerIDTickMand;
        private Dictionary<FINGERID, Viewbox> mapFingerIDMandatorySign;

        /// <summary>
        /// MandatoryFingers is set to an empty list by the constructor, but
        /// MandatoryFingersSelection stays null until a caller assigns it, and it must be assigned
        /// before a finger is selected in Selection mode.
        /// </summary>
        private List<FINGERID> _mandatoryFingers;
        private List<FINGERID> _mandatoryFingersSelection;
        private bool _isClickOnFingersEnabled = true;

        public Color PalmColor
        {
            get { return (Color)GetValue(PalmColorProperty); }
            // Only the palms are refilled here; the finger colour setters below store their value
            // without touching any fill.
            set { 
                SetValue(PalmColorProperty, value);
                this.LeftPalm.Fill = new SolidColorBrush(value);
                this.RightPalm.Fill = new SolidColorBrush(value);
            }
        }

       
        /// <summary>
        /// A new finger colour shows only on the next PaintFingers, selection change or
        /// mouse-leave.
        /// </summary>
        public Color CapturedColor
        {
            get { return (Color)GetValue(CapturedColorProperty); }
            set { SetValue(CapturedColorProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public Color AvailableColor
        {
            get { return (Color)GetValue(AvailableColorProperty); }
            set { SetValue(AvailableColorProperty, value); }
        }

        public Color MandatoryColor
        {
            get { return (Color)GetValue(MandatoryColorProperty); }
            set { SetValue(MandatoryColorProperty, value); }
        }

        public FINGERID SelectedFinger
        {
            get { return (FINGERID)GetValue(SelectedFingerProperty); }
            // The value is stored before processing, so PaintFingers inside
            // ProcessFingerSelectionChange already sees the new finger as selected and skips it.
            // Processing runs on each assignment through this setter, even an unchanged one.
            set { 
                SetValue(SelectedFingerProperty, value);
                ProcessFingerSelectionChange(value);
            }
        }

        /// <summary>
        /// The getter returns the live list, which SetFingerAsCaptured and
        /// RemoveFingerFromCapturedState edit in place; assigning a new list does not update
        /// fingerState or the tick images.
        /// </summary>
        public List<FINGERID> CapturedFingers
        {
            get { return (List<FINGERID>)GetValue(CapturedFingersProperty); }
            set { SetValue(CapturedFingersProperty, value); }
        }

        public HANDMODE HandMode
        {
            get { return (HANDMODE)GetValue(HandModeProperty); }
            set { SetValue(HandModeProperty, value); }
        }

        public List<FINGERID> MandatoryFingers
        {
            get { return _mandatoryFingers; }
            // Listed fingers become Mandatory, overriding Captured or Avaiable; fingers left out
            // of a new list keep their current state. The value is enumerated at once, so it must
            // not be null.
            set{ 
                _mandatoryFingers = value;

                foreach (var fingerIDTemp in _mandatoryFingers)
                {
                    this.fingerState[fingerIDTemp] = FINGERSTATE.Mandatory;
                }
                PaintFingers();
            }
        }

        public List<FINGERID> MandatoryFingersSelection
        {
            get { return _mandatoryFingersSelection; }
            set
            {
                // The list is kept by reference and Selection-mode clicks add to and remove from
                // this same object, so the caller's list changes with them. Ticks for unlisted
                // fingers are collapsed; a listed UNKNOWN throws at the lookup.
                _mandatoryFingersSelection = value;

                foreach (var entry in mapFingerIDTickMand)
                {
                    entry.Value.Visibility = System.Windows.Visibility.Collapsed;
                }

                foreach (var fingerIDTemp in _mandatoryFingersSelection)
                {
                    mapFingerIDTickMand[fingerIDTemp].Visibility = System.Windows.Visibility.Visible;                    
                }
                
            }
        }

        public bool IsClickOnFingersEnabled
        {
            get { return _isClickOnFingersEnabled; }
            set
            {
                // With hit testing off, the finger Paths receive no mouse enter, leave or down, so
                // neither hover tint nor selection happens by mouse.
                _isClickOnFingersEnabled = value;
                foreach (KeyValuePair<FINGERID, Path> entry in mapFingerIDPath)
                {
                    entry.Value.IsHitTestVisible = value;
                }
            }
        }


        public enum HANDMODE { Capture, Selection};
        /// <summary>
        /// Selected has no case in PaintFingers, so a finger in that state would keep its current
        /// fill.
        /// </summary>
        public enum FINGERSTATE { Captured, Selected, Avaiable, Mandatory}
        /// <summary>
        /// UNKNOWN is the SelectedFinger default and is skipped by ProcessFingerSelectionChange.
        /// </summary>
        public enum FINGERID { UNKNOWN, 
            RIGHT_THUMB, RIGHT_INDEX, RIGHT_MIDDLE, RIGHT_RING, RIGHT_LITTLE,
            LEFT_THUMB, LEFT_INDEX, LEFT_MIDDLE, LEFT_RING, LEFT_LITTLE}

        /// <summary>
        /// The order matters. fingerState must exist before MandatoryFingers is assigned, because
        /// its setter writes into it. The setter's PaintFingers runs harmlessly here because
        /// mapFingerIDPath is still empty. The maps must be filled before
        /// InitializeFingerState, since PaintFingers looks up every mapped finger in fingerState.
        /// </summary>
        public SelectableHands()
        {
            // Each control gets its own list rather than the one shared default of the property.
            CapturedFingers = new List<FINGERID>();
            // InitializeComponent creates the named elements such as LeftIndex, so it must run
            // before InitializeMaps reads them.
            InitializeComponent();
            fingerState = new Dictionary<FINGERID, FINGERSTATE>();
            mapFingerIDPath = new Dictionary<FINGERID, Path>();
            mapFingerIDTick = new Dictionary<FINGERID, Image>();
            mapFingerIDTickMand = new Dictionary<FINGERID, Image>();
            mapFingerIDMandatorySign = new Dictionary<FINGERID, Viewbox>();
            MandatoryFingers = new List<FINGERID>();
            InitializeMaps();
           
            // This walks mapFingerIDPath, so it must follow InitializeMaps or no handlers are
            // attached.
            InitFingersOverEvents();
            InitializeFingerState();
        }

        private void InitFingersOverEvents() {
            foreach (KeyValuePair<FINGERID, Path> entry in mapFingerIDPath)
            {
                entry.Value.MouseEnter += new MouseEventHandler(Value_MouseEnter);
                entry.Value.MouseLeave += new MouseEventHandler(Value_MouseLeave);
            }
        }

        /// <summary>
        /// Finds the finger owning this Path by a linear scan of the ten entries; a Path not in the
        /// map yields false.
        /// </summary>
        private bool CheckIfPathIsCurrentFinger(Path path) {
            foreach (KeyValuePair<FINGERID, Path> entry in mapFingerIDPath)
            {
                if (entry.Value == path)
                {
                    return SelectedFinger == entry.Key;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan, but tests the owning finger's state; an unmapped Path yields false.
        /// </summary>
        private bool CheckIfPathStateIsCaptured(Path path)
        {
            foreach (KeyValuePair<FINGERID, Path> entry in mapFingerIDPath)
            {
                if (entry.Value == path)
                {
                    return fingerState[entry.Key] == FINGERSTATE.Captured;
                }
            }

            return false;
        }

        private bool CheckIfPathStateIsMandatory(Path path)
        {
            foreach (KeyValuePair<FINGERID, Path> entry in mapFingerIDPath)
            {
                if (entry.Value == path)
                {
                    return fingerState[entry.Key] == FINGERSTATE.Mandatory;
                }
            }

            return false;
        }

        private void InitializeFingerState() {

            // The enum values include UNKNOWN, so fingerState gets an entry for it too.
            List<FINGERID> FINGERIDValues = System.Enum.GetValues(typeof(FINGERID)).Cast<FINGERID>().ToList();

            // Dictionary.Add throws on a repeated key; in the constructor both lists are empty, so
            // each of the eleven values is added once, as Avaiable.
            foreach (var fingerIDTemp in this.CapturedFingers)
            {                
                this.fingerState.Add(fingerIDTemp, FINGERSTATE.Captured);   
            }

            foreach (var fingerIDTemp in this.MandatoryFingers)
            {                
                this.fingerState.Add(fingerIDTemp, FINGERSTATE.Mandatory);                               
            }

            var avaiableFingers =  FINGERIDValues.Except(this.CapturedFingers).ToList();
            foreach (var fingerIDTemp in avaiableFingers) {
                this.fingerState.Add(fingerIDTemp, FINGERSTATE.Avaiable);  
            
            }

            // First paint with fingerState filled: nothing is selected, so every mapped finger
            // gets AvailableColor and its mandatory sign hidden.
            this.PaintFingers();

        }

        void Value_MouseLeave(object sender, MouseEventArgs e)
        {

            // In Selection mode hovering changes nothing.
            if (HandMode == HANDMODE.Capture)
            {
                Path path = (Path)sender;
                // The selected finger keeps SelectedColor; others get back their state colour,
                // tested Captured first, then Mandatory, otherwise AvailableColor, matching
                // PaintFingers.
                if (!this.CheckIfPathIsCurrentFinger(path))
                {

                    if (CheckIfPathStateIsCaptured(path))
                    {
                        path.Fill = new SolidColorBrush(this.CapturedColor);
                    }
                    else if (CheckIfPathStateIsMandatory(path))
                    {
                        path.Fill = new SolidColorBrush(this.MandatoryColor);
                    }
                    else
                    {
                        path.Fill = new SolidColorBrush(this.AvailableColor);
                    }
                }
            }

        }

        void Value_MouseEnter(object sender, MouseEventArgs e)
        {
            if (HandMode == HANDMODE.Capture)
            {
                Path path = (Path)sender;
                if (!this.CheckIfPathIsCurrentFinger(path))
                {
                    // The hover tint is a fixed LightGray, not a property; mouse-leave replaces
                    // it.
                    path.Fill = new SolidColorBrush(Colors.LightGray);
                }
            }
                
        }
        


        /// <summary>
        /// Add throws on a repeated key, so this runs once, on the empty maps made in the
        /// constructor.
        /// </summary>
        private void InitializeMaps() {

            this.mapFingerIDPath.Add(FINGERID.LEFT_INDEX, LeftIndex);
            this.mapFingerIDPath.Add(FINGERID.LEFT_LITTLE, LeftLittle);
            this.mapFingerIDPath.Add(FINGERID.LEFT_MIDDLE, LeftMiddle);
            this.mapFingerIDPath.Add(FINGERID.LEFT_RING, LeftRing);
            this.mapFingerIDPath.Add(FINGERID.LEFT_THUMB, LeftThumb);

            this.mapFingerIDPath.Add(FINGERID.RIGHT_INDEX, RightIndex);
            this.mapFingerIDPath.Add(FINGERID.RIGHT_LITTLE, RightLittle);
            this.mapFingerIDPath.Add(FINGERID.RIGHT_MIDDLE, RightMiddle);
            this.mapFingerIDPath.Add(FINGERID.RIGHT_RING, RightRing);
            this.mapFingerIDPath.Add(FINGERID.RIGHT_THUMB, RightThumb);


            this.mapFingerIDTick.Add(FINGERID.LEFT_INDEX, LeftIndexTick);
            this.mapFingerIDTick.Add(FINGERID.LEFT_LITTLE, LeftLittleTick);
            this.mapFingerIDTick.Add(FINGERID.LEFT_MIDDLE, LeftMiddleTick);
            this.mapFingerIDTick.Add(FINGERID.LEFT_RING, LeftRingTick);
            this.mapFingerIDTick.Add(FINGERID.LEFT_THUMB, LeftThumbTick);

            this.mapFingerIDTick.Add(FINGERID.RIGHT_INDEX, RightIndexTick);
            this.mapFingerIDTick.Add(FINGERID.RIGHT_LITTLE, RightLittleTick);
            this.mapFingerIDTick.Add(FINGERID.RIGHT_MIDDLE, RightMiddleTick);
            this.mapFingerIDTick.Add(FINGERID.RIGHT_RING, RightRingTick);
            this.mapFingerIDTick.Add(FINGERID.RIGHT_THUMB, RightThumbTick);


            this.mapFingerIDTickMand.Add(FINGERID.LEFT_INDEX, LeftIndexTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.LEFT_LITTLE, LeftLittleTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.LEFT_MIDDLE, LeftMiddleTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.LEFT_RING, LeftRingTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.LEFT_THUMB, LeftThumbTickMand);

            this.mapFingerIDTickMand.Add(FINGERID.RIGHT_INDEX, RightIndexTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.RIGHT_LITTLE, RightLittleTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.RIGHT_MIDDLE, RightMiddleTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.RIGHT_RING, RightRingTickMand);
            this.mapFingerIDTickMand.Add(FINGERID.RIGHT_THUMB, RightThumbTickMand);

            this.mapFingerIDMandatorySign.Add(FINGERID.LEFT_INDEX, MandLeftIndexPath);
            this.mapFingerIDMandatorySign.Add(FINGERID.LEFT_LITTLE, MandLeftLittlePath);
            this.mapFingerIDMandatorySign.Add(FINGERID.LEFT_MIDDLE, MandLeftMiddlePath);
            this.mapFingerIDMandatorySign.Add(FINGERID.LEFT_RING, MandLeftRingPath);
            this.mapFingerIDMandatorySign.Add(FINGERID.LEFT_THUMB, MandLeftThumbPath);

            this.mapFingerIDMandatorySign.Add(FINGERID.RIGHT_INDEX, MandRightIndexPath);
            this.mapFingerIDMandatorySign.Add(FINGERID.RIGHT_LITTLE, MandRightLittlePath);
            this.mapFingerIDMandatorySign.Add(FINGERID.RIGHT_MIDDLE, MandRightMiddlePath);
            this.mapFingerIDMandatorySign.Add(FINGERID.RIGHT_RING, MandRightRingPath);
            this.mapFingerIDMandatorySign.Add(FINGERID.RIGHT_THUMB, MandRightThumbPath);


        }


        private void PaintFingers()
        {
            // Captured changes only the fill and leaves the mandatory sign as it was, while
            // Avaiable hides it and Mandatory shows it. Example: a Mandatory finger that is then
            // captured keeps its visible sign under CapturedColor.
            foreach (KeyValuePair<FINGERID, Path> entry in mapFingerIDPath)
            {
                if (entry.Key != this.SelectedFinger)
                {
                    switch (fingerState[entry.Key])
                    {
                        case FINGERSTATE.Captured:
                            entry.Value.Fill = new SolidColorBrush(this.CapturedColor);
                            break;
                        case FINGERSTATE.Avaiable:
                            entry.Value.Fill = new SolidColorBrush(this.AvailableColor);                        
                            this.mapFingerIDMandatorySign[entry.Key].Visibility = System.Windows.Visibility.Hidden;
                            break;
                        case FINGERSTATE.Mandatory:
                            entry.Value.Fill = new SolidColorBrush(this.MandatoryColor);                       
                            this.mapFingerIDMandatorySign[entry.Key].Visibility = System.Windows.Visibility.Visible;
                            break;                    
                    }
                }
                
            }
        }

        /// <summary>
        /// A finger is listed once, and every listed finger is reset to Captured.
        /// The tick is shown after the repaint. The fingerID must be mapped, or the tick lookup
        /// throws.
        /// </summary>
        public void SetFingerAsCaptured(FINGERID fingerID) {
            if (!this.CapturedFingers.Contains(fingerID))
                this.CapturedFingers.Add(fingerID);

            foreach (FINGERID fingerIDTemp in this.CapturedFingers)
            {
                this.fingerState[fingerIDTemp] = FINGERSTATE.Captured;
            }
            // If fingerID is the selected finger, PaintFingers skips it, so it keeps SelectedColor
            // until selection moves and a later repaint gives it CapturedColor.
            PaintFingers();

            this.mapFingerIDTick[fingerID].Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The finger is removed from CapturedFingers. There is no repaint here, so
        /// the old fill stays until the next PaintFingers or the next mouse-leave.
        /// </summary>
        public void RemoveFingerFromCapturedState(FINGERID fingerID)
        {
            if (this.CapturedFingers.Contains(fingerID))
            {
                this.CapturedFingers.Remove(fingerID);
            }

            // A finger listed in MandatoryFingers falls back to Mandatory and any other to
            // Avaiable; fingerID must be mapped for the tick lookup below.
            if (this.MandatoryFingers.Contains(fingerID))
            {
                this.fingerState[fingerID] = FINGERSTATE.Mandatory;
            }
            else {
                this.fingerState[fingerID] = FINGERSTATE.Avaiable;
            }



            this.mapFingerIDTick[fingerID].Visibility = System.Windows.Visibility.Hidden;

        }

        public void ClickFinger(FINGERID fingerID) {

            // Only the milliseconds component, 0 to 999, is used; a clock reading of 12.345
            // seconds gives 345.
            var timeStamp = new System.TimeSpan(System.DateTime.Now.Ticks).Milliseconds;

            MouseButton mouseButton = MouseButton.Left;

            // Raising MouseDownEvent on the Path runs the MouseDown handlers attached to it as a
            // left click would; UNKNOWN or any unmapped ID throws KeyNotFoundException at the
            // lookup.
            MouseButtonEventArgs eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, timeStamp, mouseButton);
            eventArg.RoutedEvent = Control.MouseDownEvent;
            eventArg.Source = mapFingerIDPath[fingerID];
            mapFingerIDPath[fingerID].RaiseEvent(eventArg);    
        }


        public void ProcessFingerSelectionChange(FINGERID fingerID)
        {
            // The chosen finger gets SelectedColor and its mandatory sign, then PaintFingers
            // repaints all others, restoring the previous selection: an Avaiable one has its sign
            // hidden again, a Captured one keeps it. Called directly with a finger other than
            // SelectedFinger, that finger is repainted too and loses SelectedColor.
            if (HandMode == HANDMODE.Capture) {
                if (fingerID != FINGERID.UNKNOWN) {                    
                    this.mapFingerIDMandatorySign[fingerID].Visibility = System.Windows.Visibility.Visible;
                    this.mapFingerIDPath[fingerID].Fill = new SolidColorBrush(this.SelectedColor);
                
                }

                PaintFingers();
            }
            else
            {
                // Each call toggles: a first click on LEFT_INDEX adds it to
                // MandatoryFingersSelection and shows its tick, a second removes it and collapses
                // the tick.
                if (fingerID != FINGERID.UNKNOWN)
                {
                    if (this.MandatoryFingersSelection.Contains(fingerID))
                    {
                        this.mapFingerIDTickMand[fingerID].Visibility = System.Windows.Visibility.Collapsed;
                        this.MandatoryFingersSelection.Remove(fingerID);
                    }
                    else { 
                        this.mapFingerIDTickMand[fingerID].Visibility = System.Windows.Visibility.Visible;
                        this.MandatoryFingersSelection.Add(fingerID);
                    }
                
                }
            }

        }

        /// <summary>
        /// Raised by each finger's MouseDown handler after SelectedFinger and its painting are
        /// updated.
        /// </summary>
        public event EventHandler<FingerEventsArg> OnFingerClick;
        void RaiseClickEvent(object sender, FINGERID fingerID)
        {
            if (OnFingerClick != null)
            {
                OnFingerClick(sender, new FingerEventsArg { FingerID = fingerID});
            }
        }

        public class FingerEventsArg : EventArgs
        {
            public FINGERID FingerID { get; set; }
            public bool IsCaptured { get; set; }
        }

        /// <summary>
        /// Each of these handlers assigns SelectedFinger first and raises OnFingerClick second, so
        /// subscribers see the selection and repaint already done.
        /// </summary>
        private void LeftLittle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.LEFT_LITTLE;
            RaiseClickEvent(sender, FINGERID.LEFT_LITTLE);
        }

        private void LeftRing_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.LEFT_RING;
            RaiseClickEvent(sender, FINGERID.LEFT_RING);
        }

        private void LeftMiddle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.LEFT_MIDDLE;
            RaiseClickEvent(sender, FINGERID.LEFT_MIDDLE);
        }

        private void LeftIndex_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.LEFT_INDEX;
            RaiseClickEvent(sender, FINGERID.LEFT_INDEX);
        }

        private void LeftThumb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.LEFT_THUMB;
            RaiseClickEvent(sender, FINGERID.LEFT_THUMB);
        }

        private void RightThumb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.RIGHT_THUMB;
            RaiseClickEvent(sender, FINGERID.RIGHT_THUMB);
        }

        private void RightIndex_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.RIGHT_INDEX;
            RaiseClickEvent(sender, FINGERID.RIGHT_INDEX);
        }

        private void RightMiddle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.RIGHT_MIDDLE;
            RaiseClickEvent(sender, FINGERID.RIGHT_MIDDLE);
        }

        private void RightRing_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.RIGHT_RING;
            RaiseClickEvent(sender, FINGERID.RIGHT_RING);
        }

        private void RightLittle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SelectedFinger = FINGERID.RIGHT_LITTLE;
            RaiseClickEvent(sender, FINGERID.RIGHT_LITTLE);
        }
    }
}
