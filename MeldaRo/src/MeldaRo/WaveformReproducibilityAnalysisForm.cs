/*
 * Shows pulse records as a trend graph (graphJoule, whose point indexes are used as indexes into
 * pulseRecords) above a waveform graph (graphWaveform). A click on a trend point plots that
 * record's raw samples and opens a measurements window for it. A drag selects a span of records.
 * On release, AlignGraphs finds each record's trigger time, either its peak sample or an
 * interpolated crossing of the anchor level, and shifts each curve in X so the triggers line up.
 * The mouse handlers share state through graphJoule.selectedIndexs (two selection ends, -1 when
 * unset), movingIndex, movingROI and mouseDownPosition: MouseDown sets them, MouseMove updates
 * them and MouseUp acts on them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using MivoZa;
using ZedGraph;

namespace MeldaRo
{
    public partial class WaveformReproducibilityAnalysisForm : Form
    {
        /// <summary>
        /// 資料結構
        /// </summary>
        struct Trigger
        {
            /// <summary>
            /// Index of the sample where a crossing segment starts, which is also the left end used
            /// for interpolation.
            /// </summary>
            public int index;
            /// <summary>
            /// X of that starting sample; FindTriggerPoint compares it with anchor.X to pick the
            /// closest crossing.
            /// </summary>
            public float x;
        }
        
        /// <summary>
        /// Span limit for a dragged selection, counted inclusively in records; MouseMove pulls the
        /// other end along once the span reaches it.
        /// </summary>
        public int rangeMax = 500;
        /// <summary>
        /// Pixel value used in several ways: the vertical scan step in FindNearestPoint, the hit
        /// tolerance for clicks and hovering, and part of the bar grab width.
        /// </summary>
        int triggerDistance = 5;
        /// <summary>
        /// Which slot of graphJoule.selectedIndexs follows the drag (0 or 1); -1 means no end is
        /// being dragged.
        /// </summary>
        int movingIndex = -1;
        /// <summary>
        /// Measure tool　对象
        /// </summary>
        private MeasurementsToolWindow toolWindow;
        /// <summary>
        /// Range內資料
        /// </summary>
        private PulseRecord[] pulseRecords;
        /// <summary>
        /// Set by MouseMove once a drag passes the small-move threshold; MouseUp reads it to tell a
        /// click from a drag.
        /// </summary>
        private bool mouseMoved = false;
        private bool mouseDowned = false;
        /// <summary>
        /// Press position, advanced during a drag by the distance already applied, so each move is
        /// measured from the last applied shift.
        /// </summary>
        private Point mouseDownPosition;
        /// <summary>
        /// True while the selected span reaches rangeMax; only MouseMove sets and reads it.
        /// </summary>
        private bool outOfRange = false;
        private bool movingROI = false;
        private int movingDistance = 0;
        /// <summary>
        /// Last pan cursor picked while hovering near a bar, reused as the drag cursor.
        /// </summary>
        private Cursor cursorsStatus;
        /// <summary>
        /// Axis ranges seen after the previous zoom event. JouleGraph_zoom compares their area with
        /// the new one to learn whether the wheel zoomed in or out.
        /// </summary>
        private double lastYAxisMax = 0.0;
        private double lastYAxisMin = 0.0;
        private double lastXAxisMax = 0.0;
        private double lastXAxisMin = 0.0;
        /// <summary>
        /// Trigger level and reference time in waveform data coordinates, taken from the waveform
        /// cursor.
        /// </summary>
        private PointF anchor;
        /// <summary>
        /// Mean X of each record's peak sample, set once in the constructor.
        /// </summary>
        private double center = 0.0;
        /// <summary>
        /// Mean X shift applied to the aligned curves in the last AlignGraphs run.
        /// </summary>
        private double centerOffset = 0.0;
        /// <summary>
        /// Per-slot results of FindTriggerPoints, rebuilt on each call. Slot i belongs to record
        /// smallIndex + i, and -1 marks a slot with no trigger.
        /// </summary>
        private int[] triggerIndex;
        private double[] triggerTime;
        
        /// <summary>
        /// method: WaveFormReproducibilityAnalysisForm()
        /// des: WaveFormReproducibilityForm 建構子，初始化圖表與事件
        /// param: pulseRecords (Range內資料)
        /// </summary>
        public WaveformReproducibilityAnalysisForm(PulseRecord[] pulseRecords)
        {
            InitializeComponent();
            FormControlEx.ControlEx.UpdateFormIcon(this);

            // Fills a new array of the same length, so later changes to the caller's array slots
            // do not reach this form.
            this.pulseRecords = new PulseRecord[pulseRecords.Length];
            for (int i = 0; i < this.pulseRecords.Length; i++)
            {
                this.pulseRecords[i] = pulseRecords[i];
            }
            // Needs pulseRecords filled first.
            CalculateAveragePeakTime();
            
            // 自動決定 Graph 的 layout
            if (pulseRecords.Length == 1) // 沒有 trend line
            {
                // A single record leaves nothing to trend, so the joule row takes no space and the
                // waveform fills the form.
                graphJoule.Visible = false;
                panelTableLayout.RowStyles[0] = new RowStyle(SizeType.Percent, 100.0F);
                panelTableLayout.RowStyles[1] = new RowStyle(SizeType.Percent, 0.0F);
            }
            else // 有 Trend line
            {
                panelTableLayout.RowStyles[0] = new RowStyle(SizeType.Percent, 70.0F);
                panelTableLayout.RowStyles[1] = new RowStyle(SizeType.Percent,30.0F);
            }
            panelTableLayout.CellBorderStyle = TableLayoutPanelCellBorderStyle.OutsetPartial;

            // InitGraphJoule
            graphJoule.GraphPane.Border.IsVisible = false;
            // The joule graph scrolls horizontally but does not zoom vertically. Selection drags
            // come through the custom mouse handlers below.
            graphJoule.GraphPane.IsBoundedRanges = false;
            graphJoule.IsShowHScrollBar = true;
            graphJoule.IsAutoScrollRange = true;
            graphJoule.IsEnableVZoom = false;
                        
            graphJoule.MouseMove += new MouseEventHandler(JouleGraph_MouseMove);
            graphJoule.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(JouleGraph_MouseUp);
            graphJoule.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(JouleGraph_MouseDown);
            graphJoule.ZoomEvent += new ZedGraphControl.ZoomEventHandler(JouleGraph_zoom);
            graphJoule.KeyDown += new KeyEventHandler(onKeyDown);

            // A selectedIndexsROI of -1 means no record inside the selection is highlighted.
            graphJoule.SelectedColor = Color.Coral;
            graphJoule.selectedIndexsROI = -1;
            
            // InitGraphWaveForm
            graphWaveform.GraphPane.Border.IsVisible = false;
            // Stays disabled until a record or span is selected in the joule graph.
            graphWaveform.Enabled = false;
            graphWaveform.selectedWaveformChanged += new WaveformReproducibilityGraph.SelectedWaveformHandler(onSelectedWaveformChanged);
            graphWaveform.CursorMove += WaveformGraph_CursorMove;
            graphWaveform.MouseClick += new MouseEventHandler(onWaveformGraphMouseClick);
            graphWaveform.UnitX = " ms";
            // The Y unit follows the main form's display mode: volts for the voltage display, amps
            // otherwise.
            if (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage)
            {
                graphWaveform.UnitY = "  V";  
            }
            else
            {
                graphWaveform.UnitY = "  A";
            }
        }

        /// <summary>
        /// Probes the joule graph at pixel column x, starting at the top and moving down by
        /// triggerDistance pixels. The first hit on a curve point is stored as selection end
        /// `index` and returned. For example, with a height of 219 and a step of 5 there are at
        /// most 44 probes. Returns -1 and leaves the end unchanged when the whole column misses.
        /// </summary>
        private int FindNearestPoint(int index, float x)
        {
            int y = 0;
            while (y < graphJoule.Size.Height)
            {
                object nearestObject;
                int nearestIndex;
                // A new Graphics is created and disposed for each probe.
                using (Graphics g = this.CreateGraphics())
                    graphJoule.GraphPane.FindNearestObject(new PointF(x, y), g, out nearestObject, out nearestIndex);
                if (nearestObject != null && nearestObject.GetType() == typeof(LineItem))
                {
                    graphJoule.selectedIndexs[index] = nearestIndex;
                    return nearestIndex;
                }

                y += this.triggerDistance;
            }

            return -1;
        }

        /// <summary>
        /// Single probe at p that only reports the nearest curve point index, or -1; unlike the
        /// column scan, it never writes selectedIndexs.
        /// </summary>
        private int FindNearestPoint(int index, PointF p)
        {
            object nearestObject;
            int nearestIndex;
            using (Graphics g = this.CreateGraphics())
                graphJoule.GraphPane.FindNearestObject(p, g, out nearestObject, out nearestIndex);
            if (nearestObject != null && nearestObject.GetType() == typeof(LineItem))
            {
                return nearestIndex;
            }
            return -1;
        }

        /// <summary>
        /// 判斷X座標是否在兩機線附近
        /// </summary>
        private bool FindCursorNearBar(double leftX, double rightX, float cursorX)
        {
            // Without a selection with two distinct ends there are no bars to grab.
            if (!CheckROIExist())
            {
                return false;
            }
            else if (leftX == rightX)
            {
                return false;
            }
            else
            {
                // Grab zone: an open interval around each bar, triggerDistance plus half the point
                // spacing wide on each side. For example, with spacing 20 and leftX 100, the zone
                // is 85 < x < 115.
                double tolerantW = triggerDistance + graphJoule.disPoint2Point / 2;
                //left
                double leftE = leftX - tolerantW;
                double leftN = leftX + tolerantW;
                if (leftE < cursorX && cursorX < leftN)
                {
                    return true;
                }
                //right
                double rightE = rightX - tolerantW;
                double rightN = rightX + tolerantW;
                if (rightE < cursorX && cursorX < rightN)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when cursorX lies strictly inside the selection, with both edges shifted by
        /// triggerDistance minus half the point spacing. For example, with leftX 100, rightX 200
        /// and spacing 20, the test is 95 &lt; x &lt; 195.
        /// </summary>
        private bool FindCursorInROI(double leftX, double rightX, float cursorX)
        {
            if(!CheckROIExist())
            {
                return false;
            }
            double halfPointWidth = graphJoule.disPoint2Point / 2;
            if (leftX + triggerDistance - halfPointWidth < cursorX && rightX + triggerDistance - halfPointWidth > cursorX && leftX != rightX)
            {
                return true;
            }
            return false;
        }

        private void CalculateAveragePeakTime()
        {
            // Sums the peak X of each record that has one and divides by that count. If no record
            // has a peak, this is 0/0 and gives NaN.
            this.center = 0;
            int counter = 0;
            for (int i = 0; i < pulseRecords.Length; i++)
            {
                int triggerIndex = -1;
                double max = double.MinValue;
                // The last sample is never examined, and a record with fewer than two samples
                // yields no peak. The strict > keeps the first of equal maxima.
                for (int j = 0; j < pulseRecords[i].Voltage.Length-1; j++)
                {
                    // 找 peak 的 X 座標
                    if (pulseRecords[i].Voltage[j].Y > max)
                    {
                        max = pulseRecords[i].Voltage[j].Y;
                        triggerIndex = j;
                    }
                }
                if (triggerIndex != -1)
                {
                    this.center += pulseRecords[i].Voltage[triggerIndex].X;
                    counter++;
                }
            }
            this.center = this.center / counter;
        }

        /// <summary>
        /// Fills slot `count` of triggerIndex/triggerTime for record `item` and returns the found
        /// sample index. The mode depends on graphWaveform.IsAnchorEnabled.
        /// </summary>
        private int FindTriggerPoint(int count, int item)
        {
            // In peak mode the slot takes the peak's index and X, or -1 when there is no peak.
            if (!graphWaveform.IsAnchorEnabled)
            {
                int triggerIndex = -1;
                double max = double.MinValue;
                // Same search as CalculateAveragePeakTime: the last sample is skipped and the
                // first of equal maxima wins.
                for (int i = 0; i < pulseRecords[item].Voltage.Length - 1; i++)
                {
                    // 找 peak 的 X 座標
                    if (pulseRecords[item].Voltage[i].Y > max)
                    {
                        max = pulseRecords[item].Voltage[i].Y;
                        triggerIndex = i;
                    }
                }
                this.triggerIndex[count] = triggerIndex;
                // In peak mode the trigger time is the peak sample's X, with no interpolation.
                this.triggerTime[count] = triggerIndex == -1 ? -1 : pulseRecords[item].Voltage[triggerIndex].X;
                return triggerIndex;
            }
            else
            {
                // Anchor mode: collects every segment i..i+1 that crosses anchor.Y, rising (low
                // end inclusive) or falling (high end inclusive). This keeps Y[i+1] - Y[i] nonzero
                // for the interpolation below.
                var indexes = new ArrayList();
                Trigger element;

                // 建立 potential index list
                for (int i = 0; i < pulseRecords[item].Voltage.Length - 1; i++)
                {
                    // 如果有穿過 trigger line 時建立 potential index
                    if (pulseRecords[item].Voltage[i].Y <= anchor.Y && anchor.Y < pulseRecords[item].Voltage[i + 1].Y)
                    {
                        element.index = i;
                        element.x = pulseRecords[item].Voltage[i].X;
                        indexes.Add(element);
                    }
                    else if (pulseRecords[item].Voltage[i].Y >= anchor.Y && anchor.Y > pulseRecords[item].Voltage[i + 1].Y)
                    {
                        element.index = i;
                        element.x = pulseRecords[item].Voltage[i].X;
                        indexes.Add(element);
                    }
                }

                // 從 potential index list 找出最接近的 trigger index
                int triggerIndex = -1;
                // The search starts at the form's pixel width, so only a crossing closer to
                // anchor.X than that value can be chosen. The strict comparison keeps the first of
                // equally close crossings.
                float minX = this.Width;
                foreach (Trigger potentialIndex in indexes)
                {
                    if (minX > Math.Abs(potentialIndex.x - anchor.X))
                    {
                        minX = Math.Abs(potentialIndex.x - anchor.X);
                        triggerIndex = potentialIndex.index;
                    }
                }

                // 使用插估法找到精細 trigger time
                if (triggerIndex == -1)
                {
                    this.triggerIndex[count] = -1;
                    this.triggerTime[count] = -1;
                    return -1;
                }

                this.triggerIndex[count] = triggerIndex;
                // Linear interpolation inside the crossing segment. For example, with samples
                // (1.0, 2) and (1.2, 4) and anchor.Y = 3, the result is 1.0 + (3-2)/(4-2)*0.2 =
                // 1.1.
                this.triggerTime[count] = pulseRecords[item].Voltage[triggerIndex].X + (anchor.Y - pulseRecords[item].Voltage[triggerIndex].Y) / (pulseRecords[item].Voltage[triggerIndex + 1].Y - pulseRecords[item].Voltage[triggerIndex].Y) * (pulseRecords[item].Voltage[triggerIndex + 1].X - pulseRecords[item].Voltage[triggerIndex].X);
                return triggerIndex;
            }
        }

        /// <summary>
        /// Computes triggers for records beginIndex to beginIndex+len-1 into new arrays and reports
        /// whether at least one record produced a trigger.
        /// </summary>
        private bool FindTriggerPoints(int beginIndex, int len)
        {
            bool containTrigger = false;

            // try to find trigger points and save their index in triggerIndex while anchor is enable
            triggerIndex = new int[len];
            triggerTime = new double[len];
            for (int i = 0; i < len; i++)
            {
                FindTriggerPoint(i, i + beginIndex);
                // A slot is -1 when that pulse never crosses the anchor level (anchor mode) or has
                // fewer than two samples (peak mode).
                if (triggerIndex[i] != -1)
                {
                    containTrigger = true;
                }
            }
            return containTrigger;
        }

        /// <summary>
        /// Rebuilds the waveform graph for the selected span, with one curve per record and each
        /// curve shifted so its trigger falls at a common time. Callers must have both selection
        /// ends set; with several records, an end still at -1 would make the span start at -1.
        /// </summary>
        private void AlignGraphs()
        {
            graphWaveform.Cursor = Cursors.WaitCursor;
            // The selection ends can be in either order, so the span runs from the smaller end to
            // the larger one.
            int smallIndex = graphJoule.selectedIndexs.Min(p => p);
            int bigIndex = graphJoule.selectedIndexs.Max(p => p);
            // With one record the joule graph is hidden, so the only record is used whatever the
            // selection holds.
            if (pulseRecords.Length == 1)
            {
                smallIndex = bigIndex = 0;
            }
            int len = Math.Abs(smallIndex - bigIndex) + 1;

            // Find trigger points and time
            if (!FindTriggerPoints(smallIndex, len))
            {
                // When no record crosses the anchor level, anchor mode is switched off for good
                // and the pass is repeated in peak mode.
                graphWaveform.IsAnchorEnabled = false;
                FindTriggerPoints(smallIndex, len);
            }

            int counter = 0;
            double globalTriggerTime = 0.0;
            // calculate average max time
            for (int i = 0; i < len; i++)
            {
                if (triggerIndex[i] != -1)
                {
                    globalTriggerTime += triggerTime[i];
                    counter++;
                }
            }
            // Mean trigger time over records that have one. For example, triggers 1.0, 1.2 and 1.4
            // give 1.2. If no record has a trigger, counter is 0 and the result is NaN.
            globalTriggerTime = globalTriggerTime / counter;

            // init data
            int set = 0;
            // Curves are rebuilt from scratch on each alignment, including each cursor move in
            // anchor mode.
            graphWaveform.GraphPane.CurveList.Clear();
            centerOffset = 0.0;
            counter = 0;
            try
            {
                for (int i = 0; i < len; i++)
                {
                    double offsetX = 0.0;
                    // add empty curve
                    graphWaveform.GraphPane.AddCurve("", new PointPairList(), Color.Blue, SymbolType.Triangle);
                    if (triggerIndex[i] != -1)
                    {
                        // Anchor mode moves each trigger onto anchor.X. Peak mode moves it onto
                        // the mean. With the triggers above, the peak-mode offsets are +0.2, 0 and
                        // -0.2.
                        offsetX = graphWaveform.IsAnchorEnabled ? (anchor.X - triggerTime[i]) : globalTriggerTime - triggerTime[i];
                        centerOffset += offsetX;
                        counter++;

                        int index = i + smallIndex;
                        int startIndex = 0;
                        if (pulseRecords[index].StartPosition != null)
                        {
                            // Only the text before the first '.' is parsed, so "120.5" gives 120.
                            // A parse failure leaves startIndex at 0.
                            int.TryParse(pulseRecords[index].StartPosition.Split('.').First(), out startIndex);
                        }
                        
                        // The default end is the sample count of the record. A failed parse below
                        // writes 0, and then no points are added.
                        int endIndex = pulseRecords[index].Voltage.Length;
                        if (pulseRecords[index].EndPosition != null)
                        {
                            int.TryParse(pulseRecords[index].EndPosition.Split('.').First(), out endIndex);
                        }
                        
                        if (MainForm.Instance.DemoSetting.isDemoMode)
                        {
                            // In demo mode the window widens by the configured counts. Each side
                            // is widened only if the new bound stays inside the sample array.
                            int tempIndex = startIndex - MainForm.Instance.DemoSetting.ShowMoreLeftData;
                            if (tempIndex >= 0)
                            {
                                startIndex = tempIndex; 
                            }

                            int tempIndexEnd = endIndex + MainForm.Instance.DemoSetting.ShowMoreRightData;
                            if (tempIndexEnd < pulseRecords[index].Voltage.Length && tempIndexEnd >= 0)
                            {
                                endIndex = tempIndexEnd;
                            }
                        }

                        // add waveform point in curve
                        for (int j = startIndex; j < endIndex; j++)
                        {
                            // Points are added from startIndex up to, but not including, endIndex,
                            // each moved by this record's offset.
                            if (pulseRecords[index].Voltage.Length != 0)
                            {
                                double xPoint = pulseRecords[index].Voltage[j].X + offsetX;
                                double yPoint = pulseRecords[index].Voltage[j].Y;
                                graphWaveform.GraphPane.CurveList[set].AddPoint(xPoint, yPoint);
                            }
                        }
                        // The tag holds the curve's position, which equals the record's offset
                        // from smallIndex.
                        graphWaveform.GraphPane.CurveList[set].Tag = set;
                    }
                    // Curve i stays the curve of record smallIndex + i, empty when that pulse has
                    // no trigger point.
                    set++;
                }
            }
            catch (OutOfMemoryException)
            {
                // On running out of memory the partial curves are dropped, the user is told, and
                // the form closes without finishing the alignment.
                graphWaveform.GraphPane.CurveList.Clear();
                GC.Collect();  //強制進行垃圾回收機制
                this.Visible = false;
                MessageBox.Show("Out of memory", @"Reproducibility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                this.Close();
                return;
            }
            // Divides by the count of aligned records; like the mean above, it gives NaN when none
            // were aligned.
            centerOffset = centerOffset / counter;
            graphWaveform.AxisChange();
            graphWaveform.Invalidate();
            
            // Init anchor
            graphWaveform.ResetAnchorPosition();
            graphWaveform.Cursor = Cursors.Default;
        }
        
        /// <summary>
        /// 添加波形曲線
        /// </summary>
        private void WaveFormAddCurve(int rawDataIndex, int curveIndex = 0)
        {
            // Create curve instance
            graphWaveform.GraphPane.AddCurve("", new PointPairList(), Color.Blue, SymbolType.Triangle);
            // Fills the curve at curveIndex, which defaults to 0, with every sample unshifted.
            // Callers clear CurveList first so the new curve lands at that index.
            for (int i = 0; i < pulseRecords[rawDataIndex].Voltage.Length; i++)
            {
                graphWaveform.GraphPane.CurveList[curveIndex].AddPoint(pulseRecords[rawDataIndex].Voltage[i].X, pulseRecords[rawDataIndex].Voltage[i].Y);
            }

            graphWaveform.ZoomOutAll(this.graphWaveform.GraphPane);
            graphWaveform.AxisChange();
            graphWaveform.Invalidate();
        }

        /// <summary>
        ///　刷新Measure Tool Window
        /// </summary>
        private void OpenToolWindow(int index)
        {
            // A new window is created on every call. Callers close the previous one first through
            // CloseToolWindow.
            toolWindow = new MeasurementsToolWindow(pulseRecords[index].FileName, pulseRecords[index].FeaturePointsKeyword,
                pulseRecords[index].FeaturePoints);
            
            // When maximized, the window sits at the right edge of the primary screen, just below
            // the title bar height. Otherwise it is placed against this form's right edge.
            if (this.WindowState == FormWindowState.Maximized)
            {
                Rectangle rec = this.RectangleToScreen(this.ClientRectangle);
                int titlebarHeight = rec.Top - this.Top;
                // 再加上 title 的 height
                toolWindow.Location = new Point(Screen.PrimaryScreen.Bounds.Width - toolWindow.Width, titlebarHeight);
            }
            else
            {
                toolWindow.Location = new Point(this.Location.X + this.Size.Width, this.Location.Y);
            }
            
            // Esc pressed in the tool window is routed to the same handler as Esc in the form.
            toolWindow.KeyDown += new KeyEventHandler(onKeyDown);
            toolWindow.Show(this);
            
        }

        /// <summary>
        ///　關閉Measure Tool Window
        /// </summary>
        private void CloseToolWindow()
        {
            if (toolWindow != null)
            {
                // The reference is kept after closing.
                toolWindow.Close();
            }
        }

        /// <summary>
        /// A selection counts only when both ends are set and differ. A single clicked record,
        /// stored as end 0 with end 1 at -1, is not one.
        /// </summary>
        private bool CheckROIExist()
        {
            if (!graphJoule.selectedIndexs.Contains(-1) && graphJoule.selectedIndexs[0] != graphJoule.selectedIndexs[1])
            {
                return true;
            }
            return false;
        }

        private void onSelectedWaveformChanged()
        {
            // The waveform graph reports its highlighted curve by position in the span. Adding the
            // span start turns that back into a record index, since curve i belongs to record
            // smallIndex + i.
            graphJoule.selectedIndexsROI = graphWaveform.selectedIndexsROI + graphJoule.selectedIndexs.Min(p => p);
            graphJoule.Invalidate();
        }

        /// <summary>
        ///  Joule Graph　滑鼠按下事件
        /// </summary>
        private bool JouleGraph_MouseDown(object sender, MouseEventArgs e)
        {
            // Every path returns true, which tells ZedGraph the press is handled.
            if (e.Button.Equals(MouseButtons.Right))
            {
                return true;
            }
            
            // Presses more than 15 px left of the chart area, over the axis labels, are ignored.
            if (e.X < graphJoule.GraphPane.Chart.Rect.Left - 15)
            {
                return true;
            }
            
            mouseMoved = false;
            mouseDowned = true;

            mouseDownPosition = new Point(e.X, e.Y);
            double leftX = graphJoule.selectedPoints.Min(p => p.X);
            double rightX = graphJoule.selectedPoints.Max(p => p.X);

            var findCursorInROI = FindCursorInROI(leftX, rightX, e.X);
            var findCursorNearBar = FindCursorNearBar(leftX, rightX, e.X);
            // With end 1 unset, a new selection starts: the nearest point in this column becomes
            // end 0, and end 1 is marked as the one that follows the drag.
            if (graphJoule.selectedIndexs[1] == -1)
            {
                // create new left ROI
                GraphPane.Default.NearestTol = graphJoule.disPoint2Point;
                int newIndex = FindNearestPoint(0, e.X);
                if (newIndex != -1)
                {
                    movingIndex = 1;
                }
            }
            else if (findCursorNearBar) // move bar tolerant
            {
                double[] dis = new double[2];
                // Distance to each bar, measured from the point edge rather than its center; the
                // nearer bar is the one that gets moved.
                dis[0] = Math.Abs(e.X - leftX - (float) (graphJoule.disPoint2Point / 2));
                dis[1] = Math.Abs(e.X - rightX + (float) (graphJoule.disPoint2Point / 2));

                // Works out which selectedPoints slot holds the left bar and which holds the
                // right, so the chosen bar maps back to its selectedIndexs slot.
                int[] indexs = new int[graphJoule.selectedPoints.Length];
                for (int i = 0; i < graphJoule.selectedPoints.Length; i++)
                {
                    if (graphJoule.selectedPoints[i].X == leftX)
                    {
                        indexs[0] = i;
                    }
                    else
                    {
                        indexs[1] = i;
                    }
                }

                int index = indexs[Array.IndexOf(dis, dis.Min())];
                // Clearing the end makes CheckROIExist false until FindNearestPoint sets it again.
                graphJoule.selectedIndexs[index] = -1;

                GraphPane.Default.NearestTol = graphJoule.disPoint2Point;
                int newIndex = FindNearestPoint(index, e.X);
                if (newIndex != -1)
                {
                    movingIndex = index;
                }
            }
            else if (findCursorInROI) // moving ROI 
            {
                // A press inside the selection drags the whole span. Neither single end follows
                // the cursor here, so movingIndex is -1.
                movingROI = true;
                graphWaveform.ZoomOutAll(graphWaveform.GraphPane); // 移動 ROI 時不保留 WaveformGraph 移動後的範圍
                movingIndex = -1;
            }
            else // create new right ROI
            {
                // A press outside the selection and away from its bars drops the old selection and
                // starts a new one at this column.
                graphJoule.selectedIndexs[1] = -1;
                GraphPane.Default.NearestTol = graphJoule.disPoint2Point;
                int newIndex = FindNearestPoint(0, e.X);
                if (newIndex != -1)
                {
                    movingIndex = 1;
                }
            }
            return true;
        }

        /// <summary>
        /// JouleGraph :: MouseMove　
        /// 
        /// </summary>
        private void JouleGraph_MouseMove(object sender, MouseEventArgs e)
        {
            bool refresh = false;
            // Hover hit tolerance goes back to triggerDistance, undoing the wider value set by
            // MouseDown.
            GraphPane.Default.NearestTol = triggerDistance;

            if (CheckROIExist())
            {
                var halfPointWidth = graphJoule.disPoint2Point / 2;
                var leftX = graphJoule.selectedPoints.Min(p => p.X);
                // The pan cursor appears within triggerDistance of each bar's outer point edge.
                // For example, with leftX 100 and spacing 20 the edge is 90: 85 < x <= 90 shows
                // PanEast and 90 < x <= 95 shows PanWest.
                var leftLogicX = leftX - halfPointWidth;
                var leftLogicE = leftLogicX - triggerDistance;
                var leftLogicN = leftLogicX + triggerDistance;
                if (leftLogicE < e.X && e.X <= leftLogicX)
                {
                    graphJoule.Cursor = Cursors.PanEast;
                    cursorsStatus = Cursors.PanEast;
                }
                else if (leftLogicX < e.X && e.X <= leftLogicN)
                {
                    graphJoule.Cursor = Cursors.PanWest;
                    cursorsStatus = Cursors.PanWest;
                }

                var rightX = graphJoule.selectedPoints.Max(p => p.X);
                var rightLogicX = rightX + halfPointWidth;
                var rightLogicE = rightLogicX - triggerDistance;
                var rightLogicN = rightLogicX + triggerDistance;
                if (rightLogicE < e.X && e.X <= rightLogicX)
                {
                    graphJoule.Cursor = Cursors.PanEast;
                    cursorsStatus = Cursors.PanEast;
                }
                else if (rightLogicX < e.X && e.X <= rightLogicN)
                {
                    graphJoule.Cursor = Cursors.PanWest;
                    cursorsStatus = Cursors.PanWest;
                }
            }

            if (mouseDowned)
            {
                if (movingROI)
                {
                    graphJoule.Cursor = Cursors.NoMoveHoriz;
                }
                else
                {
                    graphJoule.Cursor = cursorsStatus;
                }
                mouseMoved = true;
                // Covers a drag that began after end 1 was cleared, so end 1 follows the cursor.
                if (graphJoule.selectedIndexs[1] == -1)
                {
                    movingIndex = 1;
                }

                if (movingIndex != -1)
                {
                    int newX = e.X;
                    // Moves smaller than a tenth of the point spacing from the press point count
                    // as no movement. The handler returns early, so nothing is redrawn.
                    if (Math.Abs(newX - mouseDownPosition.X) < graphJoule.disPoint2Point * 0.1)
                    {
                        mouseMoved = false;
                        return;
                    }
                    FindNearestPoint(movingIndex, e.X);
                    refresh = true;
                    mouseMoved = true;
                }

                // True when |selectedIndexs[0] - selectedIndexs[1]| + 1 reaches rangeMax. For
                // example, ends 520 and 20, in either order, give 501 >= 500.
                outOfRange = rangeMax <= Math.Abs(graphJoule.selectedIndexs[0] - graphJoule.selectedIndexs[1]) + 1;

                if (movingROI)
                {
                    movingDistance = e.X - mouseDownPosition.X;
                    // Truncated toward zero, so a 45 px drag with spacing 20 shifts by 2. The
                    // shift applies only if both ends stay within 0..Length-1, and the press point
                    // then advances by the shifted points' distance, so the remainder carries on.
                    int indexShift = (int)(movingDistance / graphJoule.disPoint2Point);
                    if (pulseRecords.Length > Math.Max(graphJoule.selectedIndexs[0] + indexShift, graphJoule.selectedIndexs[1] + indexShift) &&
                        0 <= Math.Min(graphJoule.selectedIndexs[0] + indexShift, graphJoule.selectedIndexs[1] + indexShift) &&
                        indexShift !=0)
                    {
                        mouseDownPosition.X += (int)(indexShift * graphJoule.disPoint2Point);
                        graphJoule.selectedIndexs[0] += indexShift;
                        graphJoule.selectedIndexs[1] += indexShift;
                    }
                    refresh = true;
                }
                // 選取的點數大於Range時，另外一邊跟著移動，另外的點由兩端最近的地方算起
                else if (outOfRange && movingIndex != -1)
                {
                    // The end that is not being dragged is placed rangeMax points from the dragged
                    // end, on the side away from the drag. For example, dragging end 0 at index
                    // 100 to the left puts end 1 at 600.
                    int slaveIndex = movingIndex == 1 ? 0 : 1;
                    movingDistance = e.X - mouseDownPosition.X;
                    // The press point moves to the current X so the next event measures only its
                    // own movement. A zero movement leaves the other end where it was.
                    mouseDownPosition.X += movingDistance;
                    if (movingDistance < 0)
                    {
                        graphJoule.selectedIndexs[slaveIndex] = graphJoule.selectedIndexs[movingIndex] + rangeMax;
                    }
                    else if (movingDistance > 0)
                    {
                        graphJoule.selectedIndexs[slaveIndex] = graphJoule.selectedIndexs[movingIndex] - rangeMax;
                    }
                    refresh = true;
                }
                if (refresh)
                {
                    graphJoule.Invalidate();
                }
            }
        }

        /// <summary>
        /// JouleGraph :: MouseUp　
        /// </summary>
        private bool JouleGraph_MouseUp(object sender, MouseEventArgs e)
        {
            // Right-button releases are left alone, so the selection and the waveform stay as they
            // are.
            if (e.Button.Equals(MouseButtons.Right))
            {
                return true;
            }

            mouseDowned = false;
            // Any highlighted record is cleared, and the measurements window closes, before the
            // release is handled.
            graphJoule.selectedIndexsROI = -1;
            graphWaveform.selectedIndexsROI = -1;
            CloseToolWindow();
            
            if (!mouseMoved)
            {
                // A click probes only the exact pixel, with the hover tolerance, rather than
                // scanning the column.
                GraphPane.Default.NearestTol = triggerDistance;
                int newIndex = FindNearestPoint(0, new PointF(e.X, e.Y));
                double leftX = graphJoule.selectedPoints.Min(p => p.X);
                double rightX = graphJoule.selectedPoints.Max(p => p.X);
                bool findCursorInROI = FindCursorInROI(leftX, rightX, e.X);
                if (newIndex == -1)
                {
                    // A click on empty space outside the selection clears everything. A click on
                    // empty space inside it keeps the selection.
                    if (!findCursorInROI)
                    {
                        graphJoule.selectedIndexs[0] = graphJoule.selectedIndexs[1] = -1;
                        graphWaveform.GraphPane.CurveList.Clear();
                        graphWaveform.AnchorVisible = false;
                        graphWaveform.Enabled = false;
                        graphWaveform.ResetAnchorPosition();
                    }

                    this.Text = @"R & R Analysis";
                }
                else
                {
                    if (findCursorInROI)
                    {
                        // A click on a point inside the selection highlights that record in both
                        // graphs. The waveform index is taken relative to the span start.
                        graphJoule.selectedIndexsROI = newIndex;
                        graphWaveform.selectedIndexsROI = newIndex - graphJoule.selectedIndexs.Min(p => p);
                        graphWaveform.AnchorVisible = true;
                    }
                    else
                    {
                        // A click on a point outside the selection makes it a single selection,
                        // with end 1 at -1, and plots only its raw waveform.
                        graphJoule.selectedIndexs[0] = newIndex;
                        graphJoule.selectedIndexs[1] = -1;

                        graphWaveform.GraphPane.CurveList.Clear();
                        graphWaveform.AnchorVisible = false;
                        graphWaveform.ResetAnchorPosition();
                        
                        this.WaveFormAddCurve(newIndex);
                    }

                    // The title shows the record number counted from 1, so index 4 shows "Data
                    // Number (5)".
                    this.Text = @"R & R Analysis" + String.Format(" - Data Number ({0})", (newIndex + 1));
                    OpenToolWindow(newIndex);
                    graphWaveform.Enabled = true;
                }
                graphWaveform.Refresh();
                graphWaveform.Invalidate();
                graphJoule.Invalidate();
            }
            else
            {
                // After a drag, a valid selection is aligned. A drag that left fewer than two
                // distinct ends clears the selection.
                if (CheckROIExist())
                {
                    this.AlignGraphs();
                    graphWaveform.AnchorVisible = true;
                    graphWaveform.Enabled = true;
                    graphJoule.selectedIndexsROI = -1;
                    graphJoule.Invalidate();
                }
                else
                {
                    graphJoule.selectedIndexsROI = -1;
                    graphWaveform.selectedIndexsROI = -1;
                    graphJoule.selectedIndexs[0] = graphJoule.selectedIndexs[1] = -1;
                    graphWaveform.GraphPane.CurveList.Clear();
                    graphWaveform.Enabled = false;
                    graphJoule.Invalidate();
                }
                this.Text = @"R & R Analysis";
            }
            movingROI = false;
            return true;
        }

        /// <summary>
        /// JouleGraph :: zoom
        /// 滾輪縮放時，以選取的點為中心重新縮放 JouleGraph
        /// </summary>  
        private void JouleGraph_zoom(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            // Only wheel zooms are handled. Each one applies an extra zoom step around the
            // selection, and the axis ranges are recorded for every zoom event.
            if (newState.Type == ZoomState.StateType.WheelZoom)
            {
                // If the old visible area, the product of the two axis ranges, is larger than the
                // new one, the wheel zoomed in, so another step in (fraction below 1) follows. The
                // stored ranges start at zero, so the first wheel event always takes the zoom-out
                // branch.
                if ((lastYAxisMax - lastYAxisMin) * (lastXAxisMax - lastXAxisMin) > (sender.GraphPane.XAxis.Scale.Max - sender.GraphPane.XAxis.Scale.Min) * (sender.GraphPane.YAxis.Scale.Max - sender.GraphPane.YAxis.Scale.Min))
                {
                    double zoomPercentage = 1.0 - graphJoule.ZoomStepFraction;
                    if (graphJoule.selectedIndexs[0] != -1 && graphJoule.selectedIndexs[1] != -1)
                    {
                        // With both ends set, the zoom centers horizontally on the midpoint
                        // between the two selected points.
                        PointF zoomPoint = new PointF((graphJoule.selectedPoints[0].X + graphJoule.selectedPoints[1].X) / 2, graphJoule.GraphPane.Chart.Rect.Right / 2);
                        graphJoule.ZoomPane(graphJoule.GraphPane,zoomPercentage, zoomPoint, true);
                    }
                    else if (graphJoule.selectedIndexs[0] != -1)
                    {
                        graphJoule.ZoomPane(graphJoule.GraphPane, zoomPercentage, new PointF(graphJoule.selectedPoints[0].X, graphJoule.selectedPoints[1].X),true);
                    }
                }
                else
                {   
                    double zoomPercentage = 1.0 + graphJoule.ZoomStepFraction;
                    if (graphJoule.selectedIndexs[0] != -1 && graphJoule.selectedIndexs[1] != -1)
                    {
                        PointF zoomPoint = new PointF((graphJoule.selectedPoints[0].X + graphJoule.selectedPoints[1].X) / 2, graphJoule.GraphPane.Chart.Rect.Right / 2);
                        graphJoule.ZoomPane(graphJoule.GraphPane, zoomPercentage, zoomPoint,true);
                    }
                    else if (graphJoule.selectedIndexs[0] != -1)
                    {
                        graphJoule.ZoomPane(graphJoule.GraphPane, zoomPercentage, new PointF(graphJoule.selectedPoints[0].X, graphJoule.selectedPoints[1].X),true);
                    }
                }
            }

            // Saved for the next zoom event's comparison.
            lastYAxisMax = graphJoule.GraphPane.YAxis.Scale.Max;
            lastYAxisMin = graphJoule.GraphPane.YAxis.Scale.Min;
            lastXAxisMax = graphJoule.GraphPane.XAxis.Scale.Max;
            lastXAxisMin = graphJoule.GraphPane.XAxis.Scale.Min;
        }

        /// <summary>
        /// In anchor mode each cursor move sets a new trigger level and reference time and
        /// re-aligns the whole span at once.
        /// </summary>
        private void WaveformGraph_CursorMove(object sender, MivoZa.CursorEventArgs e)
        {
            if (graphWaveform.IsAnchorEnabled)
            {
                this.anchor = new PointF((float)e.X, (float)e.Y);
                AlignGraphs();
            }
        }
        
        /// <summary>
        /// A click in the waveform graph resets the title and closes the measurements window.
        /// </summary>
        private void onWaveformGraphMouseClick(object sender, MouseEventArgs e)
        {
            this.Text = @"R & R Analysis";
            CloseToolWindow();
        }
        
        /// <summary>
        /// Drops the waveform curves and the measurements window when the form closes.
        /// </summary>
        private void onFormClosed(object sender, FormClosedEventArgs e)
        { 
            graphWaveform.GraphPane.CurveList.Clear();
            CloseToolWindow();
            GC.Collect();
        }

        /// <summary>
        /// Keeps the measurements window docked to the form as it moves, using the same placement
        /// rules as OpenToolWindow.
        /// </summary>
        private void onFormMove(object sender, EventArgs e)
        {
            if (toolWindow != null)
            {
                if (this.WindowState != FormWindowState.Maximized)
                {
                    toolWindow.Location = new Point(Location.X + Size.Width, Location.Y);
                }
                else
                {
                    Rectangle rec = this.RectangleToScreen(this.ClientRectangle);
                    int titlebarHeight = rec.Top - this.Top;
                    // 再加上 title 的 height
                    toolWindow.Location = new Point(Screen.PrimaryScreen.Bounds.Width - toolWindow.Width, titlebarHeight);
                }
            }
        }

        /// <summary>
        /// 點擊「Esc」可以取消選取的資料，恢復到原本沒有選取資料的狀態
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {   
            // Esc acts only on a two-ended selection. It also switches anchor mode off, so the
            // next alignment starts in peak mode.
            if (e.KeyData == Keys.Escape && CheckROIExist())
            {
                graphJoule.selectedIndexs[0] = graphJoule.selectedIndexs[1] = -1;
                graphWaveform.GraphPane.CurveList.Clear();
                graphWaveform.AnchorVisible = false;
                graphWaveform.IsAnchorEnabled = false;
                graphWaveform.Enabled = false;
                graphWaveform.ResetAnchorPosition();
                graphWaveform.Refresh();
                graphWaveform.Invalidate();
                graphJoule.Invalidate();
                this.CloseToolWindow();
            }
        }

        // handle the event when form is loaded in pop-up window
        private void onFormLoad(object sender, EventArgs e)
        {
            // The joule graph receives its data only here, when the form loads; the constructor
            // only sets up the two graphs.
            graphJoule.Init(pulseRecords);
            graphWaveform.Enabled = false;
            graphWaveform.AnchorVisible = true;
        }

        /// <summary>
        /// Redraws the joule graph after a resize so it is painted again at the new client size.
        /// </summary>
        private void onClientSizeChanged(object sender, EventArgs e)
        {
            graphJoule.Invalidate();
        }

    }
}
