/*
 * Adds a lifting device to a picked slab part in Tekla Structures, placing it over the nearest web
 * or internal void, and cuts and refills an opening around it. DefineInput collects the part and a
 * point. Run then moves the work plane into the beam's local system and calls GetWebCentres, which
 * probes the solid with lines to find web centres and void wall segments. GetMiddlePoints derives
 * void centres from those, and GetZValue snaps the pick across the width and sizes the cut.
 * Finally SetupLifterPosition inserts the lifter component and CreateClosingWeld makes the cut and
 * its filling part. All of this geometry is in local coordinates, so the original work plane is
 * restored in a finally block.
 */
using System;
using System.Collections.Generic;
using Tekla.Structures;
using Tekla.Structures.Plugins;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using cs_net_lib;

namespace CS_Hollow_Core_Lifting_Tool_Net_m020
{
    /// <summary>
    /// The input dependency ties the plugin instance to the picked part, so the plugin is run again
    /// when that part changes.
    /// </summary>
    [Plugin("CS_Hollow_Core_Lifting_Tool_Net_m020")]
    [PluginUserInterface("CS_Hollow_Core_Lifting_Tool_Net_m020.MainForm")] 
    [InputObjectDependency(InputObjectDependency.DEPENDENT)]   
    public class HollowCoreLiftingTool : PluginBase
    {
        //vars
        private Model _Model { get; set; }
        /// <summary>
        /// Holds the attribute values from the dialog; DefaultValues writes defaults back into it
        /// before they are read.
        /// </summary>
        private PluginData PluginData { get; set; } 
        /// <summary>
        /// Read by GetUpDirection; this class does not assign it, so it keeps its default of 0,
        /// which GetUpDirection maps to +Y.
        /// </summary>
        private int upDirection;
        /// <summary>
        /// Gap by which the temporary cutter sits above the slab's top face; it is also added to
        /// each side of the cutter's height.
        /// </summary>
        private const double m_cutterClearance = 5;

        public HollowCoreLiftingTool(PluginData data) //this is used like first constructor in plugin, are there are settings put into UI component
        {
            // Every model query and work plane change in this class goes through this Model
            // instance.
            _Model = new Model();
            this.PluginData = data;
        }

        public override List<InputDefinition> DefineInput() //this is used only when first starting the plugin to pick the beam and the point taht will be its main reference in modeling
        {
            // If either pick is cancelled or fails, the exception is swallowed and this list holds
            // fewer than two entries, which Run rejects with its Input.Count check.
            List<InputDefinition> inputs = new List<InputDefinition>();
            try
            {
                Picker picker = new Picker();
                Part part = picker.PickObject(Picker.PickObjectEnum.PICK_ONE_PART) as Part;
                CSLocalization locHelper = new CSLocalization("HCLT.Pickpoint");
                Point picked = picker.PickPoint(locHelper.GetText("HCLT.Pickpoint1"));
                // The part is stored by identifier, and the point is stored in the coordinates it
                // was picked in; Run converts it into the beam's local system.
                inputs.Add(new InputDefinition(part.Identifier));
                inputs.Add(new InputDefinition(picked));
            }
            catch (Exception) { }
            return inputs;
        }

        //modeling
        public override bool Run(List<InputDefinition> Input) //modeling part, executed after applying and ok button in UI component 
        {
            // Saved so the finally block can restore the user's work plane after Run switches to
            // the beam's local system.
            TransformationPlane currentWorkingPlane = _Model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            try
            {
                Security security = Security.GetInstance();
                security.SecretProgramNameString = "N7RA29";
                security.SecretVersionNumberString = "2020";

                // Nothing is modelled unless the licence check returns true.
                bool permissionObtained = security.ObtainPermission(true);

                if (permissionObtained && Input.Count == 2) //making sure we have exactly 2 interactions with UI component
                {
                    #region SETTING SOME VARIABLES
                    // Must run before any PluginData field is read, so unset dialog values have
                    // defined values.
                    DefaultValues();
                    #endregion
                    #region taking the input
                    Identifier identifier = Input[0].GetInput() as Identifier;
                    Part mainPart = _Model.SelectModelObject(identifier) as Part;

                    List<LineSegment> lineSegmentsList = new List<LineSegment>();
                    double cutWidth = 0;

                    if ((mainPart as Beam) != null)
                    {
                        // Selected a second time as a Beam, because the later helpers need Beam
                        // members.
                        Beam tempMainPart = _Model.SelectModelObject(identifier) as Beam;

                        Point endPoint = Input[1].GetInput() as Point;

                        CoordinateSystem coordinateSystem = tempMainPart.GetCoordinateSystem();
                        if (coordinateSystem != null)
                        {
                            // From here on, solid bounding boxes and probe coordinates are local:
                            // X runs along the beam, and the webs and voids are found across Z.
                            _Model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(coordinateSystem));
                            var transformation = MatrixFactory.ToCoordinateSystem(coordinateSystem);
                            // The matrix is built from the same coordinate system, so this
                            // converts the picked point into local coordinates and lets its Z be
                            // compared with the web and void positions.
                            endPoint = transformation.Transform(endPoint);
                            IList<Point> listOfPoints = GetWebCentres(tempMainPart, ref lineSegmentsList);

                            IList<Point> points = GetMiddlePoints(listOfPoints);
                            IList<Point> SelectedPointList;
                            // A location of 0 places the lifter on web centres; any other value
                            // places it on void centres.
                            if (PluginData.location == 0) SelectedPointList = listOfPoints; else SelectedPointList = points;

                            // An empty list means GetWebCentres did not recognise the section, and
                            // nothing is modelled.
                            if (SelectedPointList.Count > 0)
                            {
                                double cutStartZ = 0;
                                Assembly assembly = tempMainPart.GetAssembly();

                                // Only the Z of the pick is replaced by the nearest candidate, so
                                // the lifter stays at the picked position along the slab.
                                // cutWidth and cutStartZ come back as the width and start of the cut.
                                Point temp = new Point(endPoint.X, endPoint.Y, GetZValue(endPoint, SelectedPointList, lineSegmentsList, ref cutWidth, tempMainPart, ref cutStartZ));

                                if (!IsDefaultValue(PluginData.lifterComponent))
                                {
                                    LiftingDevice lifter = GetProperLifter();
                                    // The slab length passed on is the solid's X extent, which
                                    // SetupLifterPosition halves to decide which end the lifter is
                                    // nearer.
                                    if (lifter != null)
                                        SetupLifterPosition(temp, lifter, Math.Abs(tempMainPart.GetSolid().MaximumPoint.X - tempMainPart.GetSolid().MinimumPoint.X), ref assembly);
                                }
                                if (PluginData.length > 0 && cutWidth > 0) //makes filling inside insert (COW), so that the lifter not only holds the outside shell
                                    CreateClosingWeld(temp, PluginData.length, cutWidth, tempMainPart, cutStartZ, ref assembly);
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception Exc)
            {
                // Errors are shown on the prompt line rather than rethrown, and Run still returns
                // true.
                Operation.DisplayPrompt(Exc.ToString());
            }
            finally
            {
                _Model.GetWorkPlaneHandler().SetCurrentTransformationPlane(currentWorkingPlane);
            }

            return true;
        }
        //methods

        private void CreateClosingWeld(Point point, double length, double width, Beam mainPart, double cutStartZ, ref Assembly assembly)
        {
            // Slab thickness, measured as the solid's extent along local Y.
            double offset = Math.Abs(mainPart.GetSolid().MaximumPoint.Y - mainPart.GetSolid().MinimumPoint.Y);
            try
            {
                Beam tempPart = new Beam();
                // The cutter runs length/2 either side of the lifter along X, starting at
                // cutStartZ. Example: a point at X 1500 with length 100 gives 1450 to 1550.
                tempPart.StartPoint = new Point(point.X - length / 2, mainPart.GetSolid().MaximumPoint.Y + m_cutterClearance, cutStartZ);
                tempPart.EndPoint = new Point(point.X + length / 2, mainPart.GetSolid().MaximumPoint.Y + m_cutterClearance, cutStartZ);

                // The profile is made 2 × clearance taller than the slab, so it can overhang both
                // faces. Commas are replaced because ToString follows the current culture's
                // decimal separator, while profile strings need a dot.
                string profileString = (width.ToString() + "*" + (offset + 2 * m_cutterClearance).ToString()).Replace(',', '.');

                tempPart.Class = "99";
                tempPart.Position.Plane = Position.PlaneEnum.RIGHT;
                tempPart.Profile.ProfileString = profileString;
                tempPart.Position.Depth = Position.DepthEnum.BEHIND;
                tempPart.Insert();

                BooleanPart tempBool = new BooleanPart();
                tempBool.Father = mainPart;
                tempBool.SetOperativePart(tempPart);
                tempBool.Insert();
                // The temporary cutter is removed once the boolean cut is inserted; the cut stays
                // with the slab through the BooleanPart.
                tempPart.Delete();

                // The filling has the same footprint as the cut, but starts at the top face and
                // has the exact slab thickness.
                Beam weldBeam = new Beam();
                weldBeam.StartPoint = new Point(point.X - length / 2, mainPart.GetSolid().MaximumPoint.Y, cutStartZ);
                weldBeam.EndPoint = new Point(point.X + length / 2, mainPart.GetSolid().MaximumPoint.Y, cutStartZ);
                weldBeam.Profile.ProfileString = (width.ToString() + "*" + offset.ToString()).Replace(',', '.');
                weldBeam.Class = "1";
                weldBeam.Position.Plane = Position.PlaneEnum.RIGHT;
                weldBeam.Position.Depth = Position.DepthEnum.BEHIND;
                // With no filling material set, the filling takes the slab's material.
                if (IsDefaultValue(PluginData.fillingMaterial))
                    weldBeam.Material.MaterialString = mainPart.Material.MaterialString;
                else
                    weldBeam.Material.MaterialString = PluginData.fillingMaterial;


                if (weldBeam.Insert())
                {
                    // The filling is added to the slab's assembly only if its insert succeeded.
                    assembly.Add(weldBeam);
                    assembly.Modify();
                }
            }
            catch (Exception exc)
            {
                // Failures are reported here and go no further, so Run carries on.
                Operation.DisplayPrompt(exc.ToString());
            }
        }

        private void SetMarker(Point point, string txt)
        {
            // Draws red text prefixed "PT: " at a point in the model view.
            GraphicsDrawer drawer = new GraphicsDrawer();

            Color color = new Color(1, 0, 0);
            drawer.DrawText(point, "PT: " + txt, color);
        }

        /// <summary>
        /// Gives each unset attribute a fallback. Lifter angle, offsets, location and cut type
        /// default to 0, and length defaults to 100.
        /// </summary>
        private void DefaultValues()
        {
            if (IsDefaultValue(PluginData.lifterAngle))
                PluginData.lifterAngle = 0;
            if (IsDefaultValue(PluginData.lifterOffsetDx))
                PluginData.lifterOffsetDx = 0;
            if (IsDefaultValue(PluginData.lifterOffsetDy))
                PluginData.lifterOffsetDy = 0;
            if (IsDefaultValue(PluginData.lifterOffsetDz))
                PluginData.lifterOffsetDz = 0;

            if (IsDefaultValue(PluginData.location))
                PluginData.location = 0;
            if (IsDefaultValue(PluginData.cutType))
                PluginData.cutType = 0;
            if (IsDefaultValue(PluginData.length))
                PluginData.length = 100;

        }

        /// <summary>
        /// First searches along X for a cross-section where a line across the width near the top
        /// face passes through solid for at least 95% of the width. Then it probes across Z at Y 0,
        /// along Y through the first void, and across Z again at that void's mid-height. Solid
        /// stretches between pairs of crossings are webs, and the gaps between them are voids.
        /// Example: crossings at Z 0, 40, 200, 240, 400, 440 give web centres 20, 220, 420 and void
        /// segments 40→200 and 240→400.
        /// </summary>
        private List<Point> GetWebCentres(Part mainPart, ref List<LineSegment> lineSegments)
        {
            List<Point> listPoints = null;
            List<Point> newPoints = new List<Point>();


            Point max = mainPart.GetSolid().MaximumPoint;
            Point min = mainPart.GetSolid().MinimumPoint;

            // The probe starts 10 inside the solid's X minimum and 10 below its top face.
            double x = min.X + 10;
            double y = max.Y - 10;
            // The probe line spans Z from -10000 to 10000, so it crosses the full width of any
            // slab narrower than that.
            Point pointSearchMaximumLine = new Point(x, y, -10000);
            Point pointSearchMinimumLine = new Point(x, y, 10000);

            for (; x < max.X; x += 100)
            {
                List<Point> tempList1 = new List<Point>();
                // Repeated intersection points are dropped, so the counts that follow refer to
                // distinct crossings.
                foreach (Point p in mainPart.GetSolid().Intersect(pointSearchMaximumLine, pointSearchMinimumLine))
                {
                    if (!tempList1.Contains(p))
                    {
                        tempList1.Add(p);
                    }

                }
                // Exactly two crossings spanning over 95% of the Z extent means solid across the
                // width at this height. Y is then set to 0, which marks success after the loop.
                if (tempList1.Count == 2)
                {
                    tempList1.Sort(new PointSorter("Z"));
                    double tolerance = 0.95;
                    if (tempList1[1].Z - tempList1[0].Z > tolerance * (max.Z - min.Z)) //for protection agains based ond L Beams,Cs etc.
                    {
                        y = 0;
                        break;
                    }
                }
                // The probe moves along X in steps of 100 until a qualifying section is found or
                // the end of the part is reached.
                pointSearchMaximumLine.X = pointSearchMinimumLine.X = x;
            }
            // No qualifying section was found, so an empty list is returned and Run models
            // nothing.
            if (y != 0)
                return newPoints;
            pointSearchMaximumLine.Y = pointSearchMinimumLine.Y = y;

            List<Point> intersections = new List<Point>();
            foreach (Point p in mainPart.GetSolid().Intersect(pointSearchMaximumLine, pointSearchMinimumLine))
            {
                if (!intersections.Contains(p))
                {
                    intersections.Add(p);
                }

            }
            intersections.Sort(new PointSorter("Z"));
            // More than three crossings at Y 0 means at least one void was crossed. Crossings 1
            // and 2 bound the first void, and their midpoint is its centre in Z.
            if (intersections.Count > 3)
            {
                double newZCoord = (intersections[2].Z + intersections[1].Z) / 2;

                // This probe runs along Y through the first void's centre, from 1000 to -1000.
                Point pointSearchMaximumLine2 = new Point(pointSearchMaximumLine.X, 1000, newZCoord);
                Point pointSearchMinimumLine2 = new Point(pointSearchMaximumLine2);
                pointSearchMinimumLine2.Y = -1000;

                intersections.Clear();
                foreach (Point p in mainPart.GetSolid().Intersect(pointSearchMaximumLine2, pointSearchMinimumLine2))
                {
                    if (!intersections.Contains(p))
                    {
                        intersections.Add(p);
                    }

                }
                intersections.Sort(new PointSorter("Y"));
                if (intersections.Count > 3)
                {
                    // The middle two crossings along Y bound the void vertically, so their
                    // midpoint is its mid-height. The final probe across Z runs at that height.
                    double yCoord = (intersections[1].Y + intersections[2].Y) / 2;
                    pointSearchMaximumLine.Y = yCoord;
                    pointSearchMinimumLine.Y = yCoord;
                    intersections.Clear();
                    foreach (Point p in mainPart.GetSolid().Intersect(pointSearchMaximumLine, pointSearchMinimumLine))
                    {
                        if (!intersections.Contains(p))
                        {
                            intersections.Add(p);
                        }
                    }
                    intersections.Sort(new PointSorter("Z"));
                    listPoints = intersections;
                }


                List<Point> coreWalls = new List<Point>();
                // Crossings are taken in pairs (i, i+1), each bounding a web. The crossing before
                // each pair and the first of the pair bound the void to its left.
                for (int i = 0; i < listPoints.Count - 1; i += 2)
                {
                    if (i > 0)
                    {
                        coreWalls.Add(listPoints[i - 1]);
                        coreWalls.Add(listPoints[i]);
                    }
                    var centerpoint = GetCenterZPoint(listPoints[i].Z, listPoints[i + 1].Z);
                    newPoints.Add(new Point(listPoints[i].X, listPoints[i].Y, centerpoint));
                }

                for (int i = 0; i < coreWalls.Count - 1; i += 2)
                {
                    // Each void becomes a segment along Z from its lower wall (Point1) to its
                    // upper wall (Point2).
                    lineSegments.Add(new LineSegment(new Point(coreWalls[i]), new Point(coreWalls[i + 1])));
                }
            }
            return newPoints;
        }

        /// <summary>
        /// Returns the points halfway in Z between consecutive input points; the input is assumed
        /// sorted by ascending Z. Web centres 20, 220, 420 give void centres 120, 320. Fewer than
        /// two inputs give an empty list.
        /// </summary>
        private List<Point> GetMiddlePoints(IList<Point> points)
        {
            List<Point> pointsMiddle = new List<Point>();
            for (int i = 0; i < points.Count - 1; i++)
            {
                Point p = new Point(points[i]);
                Point p2 = new Point(points[i + 1]);
                // Only Z is averaged; X and Y come from the first point of each pair.
                Point temp = new Point(p.X, p.Y, p.Z + Math.Abs((p.Z - p2.Z) / 2));
                pointsMiddle.Add(temp);
            }
            return pointsMiddle;
        }

        private double GetCenterZPoint(double value1, double value2)
        {
            return (value1 + value2) / 2;
        }

        /// <summary>
        /// Returns the candidate Z nearest the pick. cutWidth gets the cut width and cutStartZ the
        /// Z the cut starts from. lineSegments must hold at least one segment.
        /// </summary>
        private double GetZValue(Point point, IList<Point> points, List<LineSegment> lineSegments, ref double cutWidth, Beam mainPart, ref double cutStartZ)
        {
            // Picks the candidate nearest the pick in Z; on ties the earlier candidate is kept.
            double z = 0;
            double minDistance = double.MaxValue;
            int pointIndex = 0;
            for (int x = 0; x < points.Count; x++)
            {
                Point p = points[x];
                double value = Math.Abs(point.Z - p.Z);
                if (value < minDistance)
                {
                    minDistance = value;
                    z = p.Z;
                    pointIndex = x;
                }
            }
            minDistance = double.MaxValue;
            int segmentIndex = 0;
            // The probe point takes the X and Y of the first segment and only the pick's Z, so the
            // segment distances compare Z positions.
            Point temp = new Point(lineSegments[0].Point1.X, lineSegments[0].Point1.Y, point.Z);
            for (int i = 0; i < lineSegments.Count; i++)
            {
                var line = lineSegments[i];
                double diss = Distance.PointToLineSegment(temp, line);

                if (diss < minDistance)
                {
                    minDistance = diss;
                    // Until a branch below overrides it, the cut width is the length of the
                    // nearest void.
                    cutWidth = lineSegments[i].Length();
                    segmentIndex = i;
                }
            }
            Point minimum = mainPart.GetSolid().MinimumPoint;
            Point maximum = mainPart.GetSolid().MaximumPoint;
            // Webs: an outer web is cut from its centre to the next core's near wall and back,
            // otherwise the cut spans from one core wall across the web to the next. Example: web
            // centre 20 with the core wall at 60 gives width 80 and start 60.
            if (PluginData.location == 0)
            {
                if (pointIndex == 0)
                {
                    cutWidth = 2 * Math.Abs(lineSegments[segmentIndex].Point2.Z - z);
                    cutStartZ = lineSegments[segmentIndex].Point2.Z;
                }
                else if (pointIndex == points.Count - 1)
                {
                    cutWidth = 2 * Math.Abs(lineSegments[segmentIndex].Point1.Z - z);
                    cutStartZ = lineSegments[segmentIndex].Point1.Z + cutWidth;
                }
                else if (segmentIndex == 0)
                {
                    // An inner web whose nearest void is the first spans from that void's lower
                    // wall to the next void's upper wall. Example: web centres 20, 220, 420 and
                    // voids 40→200, 240→400, with the pick at 220: both voids are 20 away, the tie
                    // keeps the first, and the result is width 360 and start 400.
                    cutWidth = Math.Abs(lineSegments[segmentIndex].Point1.Z - lineSegments[segmentIndex + 1].Point2.Z);
                    cutStartZ = lineSegments[segmentIndex + 1].Point2.Z;
                }
                else if (segmentIndex == lineSegments.Count - 1)
                {
                    cutWidth = Math.Abs(lineSegments[segmentIndex - 1].Point1.Z - lineSegments[segmentIndex].Point2.Z);
                    cutStartZ = lineSegments[segmentIndex].Point2.Z;
                }
                else
                {
                    var line1 = lineSegments[segmentIndex - 1];
                    var line2 = lineSegments[segmentIndex + 1];

                    var diss1 = Distance.PointToLineSegment(temp, line1);
                    var diss2 = Distance.PointToLineSegment(temp, line2);

                    // For an inner void, the cut spans the web into whichever neighbouring void is
                    // nearer the pick.
                    if (diss1 < diss2)
                    {
                        var finalLine = new LineSegment(line1.Point1, lineSegments[segmentIndex].Point2);
                        cutWidth = finalLine.Length();
                        cutStartZ = lineSegments[segmentIndex].Point2.Z;
                    }
                    else
                    {
                        var finalLine = new LineSegment(lineSegments[segmentIndex].Point1, line2.Point2);
                        cutWidth = finalLine.Length();
                        cutStartZ = line2.Point2.Z;
                    }
                }

                // With cut type 1, a cut on the second or second-to-last web is extended to the
                // nearer slab edge.
                if ((pointIndex == 1 || pointIndex == (points.Count - 2)) && PluginData.cutType == 1)
                { //another cut on the other side if necessary
                    if (IsNearerMinimumEdge(minimum, maximum, lineSegments, segmentIndex))
                    {
                        // The cut runs from cutStartZ down to the slab's minimum Z.
                        cutWidth = Math.Abs(minimum.Z - cutStartZ);
                    }
                    else
                    {
                        // Toward the maximum edge, the cut grows by the distance from its start to
                        // the edge, and its start moves to the edge.
                        cutWidth = cutWidth + Math.Abs(maximum.Z - cutStartZ);
                        cutStartZ = maximum.Z;
                    }
                }
            }
            else
            {

                // On void centres, cut type 1 on the first or last void runs the cut from the void
                // to the nearer slab edge.
                if ((pointIndex == 0 || pointIndex == points.Count - 1) && PluginData.cutType == 1)
                {
                    if (IsNearerMinimumEdge(minimum, maximum, lineSegments, segmentIndex))
                    {
                        cutWidth = Math.Abs(minimum.Z - lineSegments[segmentIndex].Point2.Z);
                        cutStartZ = lineSegments[segmentIndex].Point2.Z;
                    }
                    else
                    {
                        cutWidth = Math.Abs(maximum.Z - lineSegments[segmentIndex].Point1.Z);
                        cutStartZ = maximum.Z;
                    }
                }
                else
                {
                    // Otherwise the cut covers just the nearest void, starting at its upper wall
                    // and keeping that void's length as the width. Example: a void 40→200 gives
                    // start 200 and width 160.
                    cutStartZ = lineSegments[segmentIndex].Point2.Z;
                }
            }

            return z;
        }

        /// <summary>
        /// Compares how far the slab's minimum Z and maximum Z lie from the given segment; a tie
        /// counts as nearer the maximum.
        /// </summary>
        private bool IsNearerMinimumEdge(Point minimum, Point maximum, List<LineSegment> line, int i)
        {
            Point temp1 = new Point(line[i].Point1.X, line[i].Point1.Y, minimum.Z);
            Point temp2 = new Point(line[i].Point1.X, line[i].Point1.Y, maximum.Z);

            double value1 = Distance.PointToLineSegment(temp1, line[i]);
            double value2 = Distance.PointToLineSegment(temp2, line[i]);

            if (value1 < value2)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps 0↔1, 2↔3 and 4↔5, returning true. For any other value it returns false and leaves
        /// newValue unchanged.
        /// </summary>
        private bool CheckClosingWeldValue(int value, ref int newValue)
        {
            switch (value)
            {
                case 0:
                    newValue = 1;
                    return true;
                case 1:
                    newValue = 0;
                    return true;
                case 2:
                    newValue = 3;
                    return true;
                case 3:
                    newValue = 2;
                    return true;
                case 4:
                    newValue = 5;
                    return true;
                case 5:
                    newValue = 4;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns one of the given axes, signed and scaled to length 1000, chosen by the
        /// upDirection field: 1 is -Y, 2 is +Z, 3 is -Z, 4 is +X, 5 is -X, and any other value is
        /// +Y.
        /// </summary>
        public Vector GetUpDirection(Vector XAxis, Vector YAxis, Vector ZAxis)
        {
            Vector Axis = new Vector();
            switch (upDirection)
            {
                case 1:
                    Axis = new Vector(YAxis);
                    Axis.Normalize(-1000);
                    break;
                case 2:
                    Axis = new Vector(ZAxis);
                    Axis.Normalize(1000);
                    break;
                case 3:
                    Axis = new Vector(ZAxis);
                    Axis.Normalize(-1000);
                    break;
                case 4:
                    Axis = new Vector(XAxis);
                    Axis.Normalize(1000);
                    break;
                case 5:
                    Axis = new Vector(XAxis);
                    Axis.Normalize(-1000);
                    break;
                default:
                    Axis = new Vector(YAxis);
                    Axis.Normalize(1000);
                    break;
            }
            return Axis;
        }

        public LiftingDevice GetProperLifter()
        {            
            LiftingDevice lifter = null;
            // Returns null when no component name is set. The at-depth and on-plane settings are
            // fixed at zero instead of being taken from PluginData.
            if (PluginData.lifterComponent != String.Empty)
            {
                LiftingDevice lifterTemp = new LiftingDevice(PluginData.lifterComponent, PluginData.lifterProperties);
                lifterTemp.upDirection = PluginData.lifterUpDirection;
                lifterTemp.rotation = PluginData.lifterRotation;
                lifterTemp.offsetX = PluginData.lifterOffsetDx;
                lifterTemp.offsetY = PluginData.lifterOffsetDy;
                lifterTemp.offsetZ = PluginData.lifterOffsetDz;
                lifterTemp.rotationValue = PluginData.lifterAngle;
                lifterTemp.atDepth = 0;
                lifterTemp.atDepthValue = 0;
                lifterTemp.onPlane = 0;
                lifterTemp.onPlaneValue = 0;
                lifter = lifterTemp;
            }
            return lifter;
        }

        /// <summary>
        /// slabLength is the slab's extent along X. Its half and the sign of the point's Z select one
        /// of four quadrants. Axes, angle and offsets are mirrored so the lifter faces the same way
        /// relative to the slab in each. A point exactly at half length or at Z 0 matches no
        /// quadrant and keeps zero X and Z axes.
        /// </summary>
        private bool SetupLifterPosition(Point point, LiftingDevice lifter, double slabLength, ref Assembly assembly)
        {
            bool inserted = false;

            Component comp = new Component();
            // The component's attributes come from the saved attribute file named by the lifter,
            // before the values below override some of them.
            comp.LoadAttributesFromFile(lifter.attrFileName);

            comp.Name = lifter.deviceName;

            #region vector stuff
            //Default Lifter orientation
            Vector fixedX = new Vector(0, 0, 0); //local X
            Vector fixedZ = new Vector(0, 0, 0); //local z
            Vector fixedY = new Vector(0, 1.0, 0);//local Y

            double angle = lifter.rotationValue;
            double lifterOnPlaneValue = lifter.onPlaneValue;
            double lifterAtDepthValue = lifter.atDepthValue;

            // Quadrant choice. The local X axis points toward the slab's middle along its length,
            // and local Z points toward Z 0.
            if (point.X < (slabLength / 2) && point.Z < 0)
            {
                fixedX.X = 1.0;
                fixedZ.Z = 1.0;
            }
            if (point.X > (slabLength / 2) && point.Z < 0)
            {
                fixedX.X = -1.0;
                fixedZ.Z = 1.0;
                lifterOnPlaneValue *= -1;
            }
            if (point.X > (slabLength / 2) && point.Z > 0)
            {
                fixedX.X = -1.0;
                fixedZ.Z = -1.0;
                angle *= -1;
                lifterOnPlaneValue *= -1;
                lifterAtDepthValue *= -1;
            }
            if (point.X < (slabLength / 2) && point.Z > 0)
            {
                fixedX.X = 1.0;
                fixedZ.Z = -1.0;
                angle *= -1;
                lifterAtDepthValue *= -1;
            }

            // The up vector is taken from the unit axes before they are rescaled. The axes are
            // passed in X, Z, Y order, so the slab's Y axis goes in the third slot.
            Vector upDirection = lifter.GetUpDirection(fixedX, fixedZ, fixedY);
            // Each axis is rescaled to its offset length. The lifter's Y offset is applied along
            // the slab's Z, and its Z offset along the slab's Y.
            fixedX.Normalize(lifter.offsetX);
            fixedZ.Normalize(lifter.offsetY);
            fixedY.Normalize(lifter.offsetZ);
            #endregion

            ComponentInput input = new ComponentInput();
            Point p = new Point(point);
            p.Translate(fixedX.X, fixedX.Y, fixedX.Z);
            p.Translate(fixedZ.X, fixedZ.Y, fixedZ.Z);
            p.Translate(fixedY.X, fixedY.Y, fixedY.Z);
           
            // The first input point is the offset lifter position. The second is that point moved
            // by the up vector, and it sets the component's direction.
            input.AddOneInputPosition(p);

            Point p2 = new Point(p);
            p2.Translate(upDirection.X, upDirection.Y, upDirection.Z);
            input.AddOneInputPosition(p2);
            comp.SetComponentInput(input);

            comp.SetAttribute("rotation", lifter.rotation);
            comp.SetAttribute("rotateAngle", angle);
            comp.SetAttribute("atDepth", lifter.atDepth);
            comp.SetAttribute("atDepthOffset", lifterAtDepthValue);
            comp.SetAttribute("onPlane", lifter.onPlane);
            comp.SetAttribute("onPlaneOffset", lifterOnPlaneValue);


            inserted = comp.Insert();

            if (inserted)
            {
                Assembly tempAssembly = new Assembly();

                comp.Select();
                // Each part the lifter component creates has its assembly added to the slab's
                // assembly, which is saved once after the loop.
                ModelObjectEnumerator children = comp.GetChildren();
                while (children.MoveNext())
                {
                    if ((children.Current as Part) != null)
                    {
                        tempAssembly = (children.Current as Part).GetAssembly();
                        if (tempAssembly != null)
                            assembly.Add(tempAssembly);
                    }
                }
                assembly.Modify();
            }

            return inserted;
        }
    }
}
