/*
 * Builds a terrain cross-section image from a grid of x y z points read from space-separated text
 * files. ProfileLine handles one line segment: CreateMapPoints walks from start to end in cellsize
 * steps and looks up a height for each sample in myArray, CSLength adds the segment's length to a
 * running total, CreateProfilePoints turns the samples into distance-height pairs, PointsDivBy3
 * pads them, and CreateBitmap, DrawBeziersLine and CreateCSFrame draw a new image. All state sits
 * in static fields shared by every method. myArray must be loaded by ReadMultiTxtToArray first,
 * and profilePoints and csLength keep growing across successive lines until ClearLists. The Bezier
 * helpers append to bezierPoints, and when txtYes is set, intermediate point lists are appended to
 * text files on the desktop.
 */
#region importy
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using ESRI.ArcGIS;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesOleDB;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Geometry;
#endregion

namespace MelsaTor
{
	/// <summary>
	/// Every member is static, so one set of grids, point lists and one bitmap is shared by all
	/// callers; a profile started without ClearLists continues the previous one.
	/// </summary>
	public class CSFunctions
	{
		/// <summary>
		/// Grid read by ReadMultiTxtToArray, one row per line with columns x, y, z. When heights
		/// are looked up, each row's x and y serve as the lower-left corner of a square of side
		/// cellsize.
		/// </summary>
		public static double[,] myArray;
		/// <summary>
		/// Filled by ReadTxtToArray, with its column count taken from the file's first line.
		/// Intersections reads only columns 0 and 1 of each row, as map coordinates.
		/// </summary>
		public static double[,] intArray;

		private static System.Drawing.Graphics gr;
		/// <summary>
		/// Created anew by each CreateBitmap call. DrawBeziersLine, CreateCSFrame and DrawPoints
		/// draw on it and ExportToJPG saves it, so CreateBitmap must run before any of them.
		/// </summary>
		public static Bitmap bmp;

		/// <summary>
		/// Set by ArraySize and read by the array loaders right after; they hold the size of the
		/// last file measured.
		/// </summary>
		private static int nRows = 0;
		private static int nColumns = 0;

		/// <summary>
		/// Set by CreateMapPoints from cellsize and the line's angle; CreateTopoPoints uses it as
		/// the spacing of consecutive samples. stepX and stepY are the signed per-sample changes in
		/// x and y.
		/// </summary>
		public static double step = 0;
		public static double stepX = 0;
		public static double stepY = 0;
		/// <summary>
		/// Running count of padding points added by PointsDivBy3 over all calls.
		/// </summary>
		public static int add = 0;

		/// <summary>
		/// Total length of all lines profiled since the last ClearLists. startLength holds the
		/// total before the current line and offsets its distances, so consecutive lines join end
		/// to end on the profile's horizontal axis.
		/// </summary>
		public static double csLength = 0;
		public static double startLength = 0;
		/// <summary>
		/// Multiplies every height read from myArray, in both CreateMapPoints and
		/// CreateMapIntPointList.
		/// </summary>
		public static double exagg = 1;
		/// <summary>
		/// When true, CreateMapPoints, CreateTopoPoints, CreateMapIntPointList and several Bezier
		/// builders append their lists to desktop text files through WriteTxt2.
		/// </summary>
		public static bool txtYes = true;

		/// <summary>
		/// Rows from ReadTxtToList; rows may differ in length, since each keeps every part of its
		/// line.
		/// </summary>
		private static List<double[]> coordinates = new List<double[]>();
		public static List<double[]> mapPoints = new List<double[]>();
		public static List<double[]> profilePoints = new List<double[]>();
		/// <summary>
		/// Bezier2D appends sampled curve points here, and none of the builders clear it, so
		/// results accumulate until ClearLists.
		/// </summary>
		public static List<double[]> bezierPoints = new List<double[]>();

		/// <summary>
		/// n! for n from 0 to 32, built by CreateFactorialTable. factorial reads it, so the table
		/// must exist before Bezier2D runs.
		/// </summary>
		private static double[] FactorialLookup;

		#region manager
		/// <summary>
		/// Draws one segment from (fX, fY) to (tX, tY) onto a fresh bitmap that holds every profile
		/// point gathered so far. CSLength must run before CreateProfilePoints so that startLength
		/// is the total before this segment. PointsDivBy3 must precede drawing, because GDI+
		/// DrawBeziers needs 3n+1 points. t is the sample count per Bezier segment, and cont skips
		/// the first sample of a line that continues the previous one.
		/// </summary>
		public static void ProfileLine(double fX, double fY, double tX, double tY, double cellsize, bool cont, int resolution, int scale, int depth, int t)
		{
			if (myArray != null)
			{
				CreateMapPoints(fX, fY, tX, tY, cellsize, cont);
				// The segment length is added to csLength; a segment from (0,0) to (30,40) adds
				// 50.
				double dX = System.Math.Abs(fX - tX);
				double dY = System.Math.Abs(fY - tY);
				CSLength(dX, dY);
				if (mapPoints != null)
				{
					CreateProfilePoints(fX, fY, mapPoints);
					if (profilePoints != null)
					{
						PointsDivBy3();
						CreateBezierPoints(t);
						// The bitmap is sized from csLength and the height range of all
						// profilePoints, so it grows as more lines are added.
						CreateBitmap(resolution, scale, depth);
						DrawBeziersLine(resolution, scale);
						CreateCSFrame(resolution, scale, depth);

						// Only the map samples are dropped; profilePoints stay, so the next line
						// extends the same profile.
						mapPoints.Clear();
					}
				}
			}
			else
			{
				// No grid loaded: nothing is drawn and no state changes.
				System.Windows.Forms.MessageBox.Show("Specify the dmr file first.");
			}
		}

		/// <summary>
		/// Measures a space-separated file. nRows counts every line, blank ones included, and
		/// nColumns is the number of parts in the first line split on single spaces, so "1 2 3"
		/// gives 3. A missing file leaves both fields as they were.
		/// </summary>
		private static void ArraySize(string fileName)
		{			
			if (File.Exists(fileName))
			{
				string line;
				using (StreamReader sr = new StreamReader(File.OpenRead(fileName)))
				{
					nRows = File.ReadAllLines(fileName).Length;
					line = sr.ReadLine();
					string[] lineParts = line.Split(' ');
					nColumns = lineParts.Length;
				}												
			}			
		}

		/// <summary>
		/// When the file exists, clears coordinates and reads each line into its own array of
		/// doubles. Unlike the array loaders, it parses numbers with the current culture and does
		/// not turn commas into dots.
		/// </summary>
		public static void ReadTxtToList(string fileName)
		{
			int i = 0;
			if (File.Exists(fileName))
			{
				string line;
				coordinates.Clear();
				using (StreamReader sr = new StreamReader(File.OpenRead(fileName)))
				{
					while ((line = sr.ReadLine()) != null)
					{
						string[] lineParts = line.Split(' ');
						coordinates.Add(new double[lineParts.Length]);
						for (int j = 0; j < lineParts.Length; j++)
						{
							coordinates[i][j] = double.Parse(lineParts[j]);
						}
						i++;
					}					
				}									
			}
		}

		/// <summary>
		/// Loads one space-separated file into intArray. Every line needs at least as many parts as
		/// the first line, and later parts are ignored. A missing file leaves intArray unchanged,
		/// with nRows and nColumns at 0.
		/// </summary>
		public static void ReadTxtToArray(string fileName)
		{
			nRows = 0;
			nColumns = 0;
			int i = 0;
			if (File.Exists(fileName))
			{
				string line;
				using (StreamReader sr = new StreamReader(File.OpenRead(fileName)))
				{
					// ArraySize opens the file again on its own to count lines and columns before
					// the array is sized.
					ArraySize(fileName);
					intArray = new double[nRows, nColumns];
					while ((line = sr.ReadLine()) != null)
					{
						string[] lineParts = line.Split(' ');
						for (int j = 0; j < nColumns; j++)
						{
							// A comma is read as a decimal point, as a dot is, whatever the
							// current culture.
							intArray[i, j] = double.Parse(lineParts[j].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
						}
						i++;
					}
				}
			}
		}

		/// <summary>
		/// Loads several grid files into one myArray, one after another in the order given,
		/// skipping missing files. Rows are counted over all existing files, so files of 100 and 50
		/// lines give 150 rows.
		/// </summary>
		public static void ReadMultiTxtToArray(string[] fileNames)
		{
			nRows = 0;
			nColumns = 0;
			int allNRows = 0;
			int i = 0;
			string line;
			for (int j = 0; j < fileNames.Length; j++)
			{
				if (File.Exists(fileNames[j]))
				{
					ArraySize(fileNames[j]);
					allNRows += nRows;
				}
			}
			nRows = allNRows;
			// nColumns comes from the first line of the last existing file measured, and every
			// file is read with that count. If no file exists it stays 0; if it is not 3, the
			// message is shown and myArray keeps its previous content.
			if (nColumns == 3)
			{
				myArray = new double[nRows, nColumns];
				for (int j = 0; j < fileNames.Length; j++)
				{
					if (File.Exists(fileNames[j]))
					{
						using (StreamReader sr = new StreamReader(File.OpenRead(fileNames[j])))
						{							
							while ((line = sr.ReadLine()) != null)
							{
								string[] lineParts = line.Split(' ');
								for (int k = 0; k < nColumns; k++)
								{
									myArray[i, k] = double.Parse(lineParts[k].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
								}
								i++;
							}
						}
					}
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("dmr txt file must contain 3 columns - x, y, z.");
			}
		}
		#endregion

		#region poznmky
		/// <summary>
		/// Adds a ten-entry point to mapPoints and returns the new count. All other values are
		/// local and discarded, apart from the matrix values printed to the console.
		/// </summary>
		public static int Poznamky()
		{
			int[] vector = { 1, 2 };
			double[] point = new double[10];
			point[0] = 1;
			point[1] = 2;
			mapPoints.Add(point);

			var list = new List<double>();//zskat seznam
			list.Add(2.3);
			var firstValue = list[0];
			int size = list.Count;

			double[,] array = new double[3, 2]; //alokace prostoru pro tebale
			array[0, 0] = 3;

			int[,] matrix =
			{
				{1,2,3 },
				{4,5,6 }
			};
			int length1 = matrix.GetLength(0);
			for (int x = 0; x < matrix.GetLength(0); x++)
			{
				for (int y = 0; y < matrix.GetLength(1); y++)
					Console.WriteLine(matrix[x, y]);
			}
			int[][] jagged = new int[2][];
			jagged[0] = new int[4];
			jagged[1] = new int[6];
			int firstPointLength = mapPoints[0].Length;
			return mapPoints.Count;
		}
		#endregion

		#region mapPoints
		/// <summary>
		/// Returns the new total. Example: with csLength 50 and dX 30, dY 40, startLength becomes
		/// 50 and csLength becomes 100.
		/// </summary>
		public static double CSLength(double dX, double dY)
		{
			startLength = csLength;
			csLength = csLength + System.Math.Sqrt(dX * dX + dY * dY);
			return csLength;
		}

		/// <summary>
		/// Samples myArray along the segment and appends (x, y, height) to mapPoints. The axis with
		/// the larger change moves by cellsize per sample and the other axis moves in proportion.
		/// </summary>
		public static void CreateMapPoints(double fX, double fY, double tX, double tY, double cellsize, bool cont)
		{
			double dX = tX - fX;
			double dY = tY - fY;
			double azimuth = OAFunctions.GetAzimuthFrom2Points(dX, dY);
			double tangent = OAFunctions.GetPositiveTan(dX, dY);
			// A tie, where |dY| equals |dX|, takes the x-driven branch.
			Boolean steep = System.Math.Abs(dY) > System.Math.Abs(dX);

			if (steep)
			{
				// tangent is an angle in degrees, converted to radians here before the trig calls.
				step = cellsize / System.Math.Cos((tangent * 3.1415 / 180));
				stepY = cellsize * OAFunctions.Step(fY, tY);
				stepX = System.Math.Sin((tangent * 3.1415 / 180)) * step * OAFunctions.Step(fX, tX);
			}
			else
			{
				step = cellsize / System.Math.Sin((tangent * 3.1415 / 180));
				stepX = cellsize * OAFunctions.Step(fX, tX);
				stepY = System.Math.Cos((tangent * 3.1415 / 180)) * step * OAFunctions.Step(fY, tY);
			}

			// When cont is true, the first sample is moved one step along the line past the start.
			// This stops the shared vertex of a continued line from being sampled twice.
			double actX = fX + System.Convert.ToInt32(cont) * stepX;
			double actY = fY + System.Convert.ToInt32(cont) * stepY;
			double height = 0;
			int count = 0;

			if (steep)
			{
				// Both sides of the test are multiplied by the same Step factor. If that factor is
				// -1, the test becomes actY >= tY, which ends a walk toward smaller y.
				while (actY * OAFunctions.Step(fY, tY) <= tY * OAFunctions.Step(fY, tY))
				{
					// Every grid row is checked for each sample, so the cost grows with samples
					// times rows. When several rows match, the last one wins.
					for (int i = 0; i < myArray.GetLength(0); i++)
					{
						// The grid cell whose lower-left corner lies within one cellsize below and
						// to the left of the current point supplies the height. If no cell
						// matches, height keeps the height of the previous sample, or 0 for the first
						// one.
						if (actX - myArray[i, 0] < cellsize && actX - myArray[i, 0] >= 0 && actY - myArray[i, 1] < cellsize && actY - myArray[i, 1] >= 0)
						{
							height = myArray[i, 2] * exagg;
						}
					}
					mapPoints.Add(new double[] { actX, actY, height });
					// Rounding to three decimals after each step keeps accumulated floating-point
					// tails out of the end test and the cell comparisons.
					actY = System.Math.Round((actY + stepY), 3);
					actX = System.Math.Round((actX + stepX), 3);
					count++;
				}
			}
			else
			{
				// Example, walking toward larger x with cont false: from x 0 to 10 with cellsize
				// 5, samples fall at 0, 5 and 10, and the walk stops at 15.
				while (actX * OAFunctions.Step(fX, tX) <= tX * OAFunctions.Step(fX, tX))
				{
					for (int i = 0; i < myArray.GetLength(0); i++)
					{
						if (actX - myArray[i, 0] < cellsize && actX - myArray[i, 0] >= 0 && actY - myArray[i, 1] < cellsize && actY - myArray[i, 1] >= 0)
						{
							height = myArray[i, 2] * exagg;
						}
					}
					mapPoints.Add(new double[] { actX, actY, height });
					actX = System.Math.Round((actX + stepX), 3);
					actY = System.Math.Round((actY + stepY), 3);
					count++;
				}
			}
			// The exact end point is always appended with the last sample's height rather than a
			// looked-up one. In the example above it repeats x 10, so the last two entries share a
			// position.
			mapPoints.Add(new double[] { tX, tY, height });
			
			if (txtYes)
			{
				// WriteTxt2 appends, so the file collects the samples of every line profiled while
				// txtYes is true.
				WriteTxt2(mapPoints, "mapPoints");
			}
		}

		/// <summary>
		/// Pads profilePoints with copies of the end point (csLength and the last map height) until
		/// the count is 3n+1. Example: 8 points get 2 copies, giving 10, and 10 points get none.
		/// mapPoints must not be empty here.
		/// </summary>
		public static void PointsDivBy3()
		{
			while (!((profilePoints.Count % 3) == 1))
			{
				add++;
				profilePoints.Add(new double[] { csLength, mapPoints[mapPoints.Count - 1][2] });
			}
		}

		/// <summary>
		/// Appends the first three entries of each row, space separated, to txtName.txt in the
		/// current directory, so every row needs at least three entries.
		/// </summary>
		private static void WriteTxt(List<double[]> PointList, string txtName)
		{
			using (StreamWriter sw = new StreamWriter(txtName + ".txt", true))
			{
				for (int i = 0; i < PointList.Count; i++)
				{
					sw.WriteLine(PointList[i][0] + " " + PointList[i][1] + " " + PointList[i][2]);
					sw.Flush();
				}
			}
		}
		#endregion

		#region universal functions

		/// <summary>
		/// Any exception is replaced by a new one that carries only the original message plus a
		/// location note; the original type and stack trace are not kept.
		/// </summary>
		public static Boolean FileExists(string fullpath)
		{
			bool exists;
			try
			{
				exists = File.Exists(fullpath);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.FileExists.");
			}
			return exists;
		}

		/// <summary>
		/// Same wrapping as FileExists, for folders.
		/// </summary>
		public static Boolean FolderExists(string path)
		{
			bool exists;
			try
			{
				exists = Directory.Exists(path);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.FolderExists.");
			}
			return exists;
		}

		public static string GetDesktopAdress()
		{
			try
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.GetDesktopAdress.");
			}
		}

		/// <summary>
		/// filePath and filename are joined with no separator between them, so filePath must end
		/// with a directory separator.
		/// </summary>
		public static string GetTxtContent(string filePath, string filename)
		{
			string content = null;
			try
			{
				content = File.ReadAllText(filePath + filename);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.GetTxtContent.");
			}
			return content;
		}

		/// <summary>
		/// Appends rows to txtName.txt on the desktop, space separated. The column count comes from
		/// the first row, so every row needs at least that many entries; an empty list only creates
		/// the file. Numbers use the current culture's format, so a decimal comma may appear, which
		/// the array loaders turn back into a dot.
		/// </summary>
		public static void WriteTxt2(List<double[]> PointList, string txtName)
		{
			string filePath = GetDesktopAdress();
			if (!Directory.Exists(filePath))
			{
				throw new Exception("Cannot save on desktop.");
			}
			filePath = filePath + "\\" + txtName + ".txt";
			using (StreamWriter sw = new StreamWriter(filePath, true))
			{
				for (int i = 0; i < PointList.Count; i++)
				{
					sw.Write(PointList[i][0]);
					for (int j = 1; j < PointList[0].Length; j++)
					{
						sw.Write(" " + PointList[i][j]);
					}
					sw.Write("\r\n");
					sw.Flush();
				}
			}
		}

		/// <summary>
		/// Writes rows as semicolon-separated text to filePath\txtName.txt and returns false
		/// instead of throwing. With overwrite and append both false, an existing file is left
		/// alone. With append false the file is rewritten; otherwise rows go at its end. Values are
		/// written in their string form.
		/// </summary>
		public static Boolean WriteTxt3(List<object[]> PointList, string filePath, string txtName, string[] fieldsnames, bool overwrite, bool append)
		{
			if (!Directory.Exists(filePath))
			{
				System.Windows.Forms.MessageBox.Show("Cannot save on specified path.");
				return false;
			}
			filePath = filePath + "\\" + txtName + ".txt";
			if (!overwrite && !append)
			{
				if (File.Exists(filePath))
				{
					System.Windows.Forms.MessageBox.Show("File " + txtName + ".txt already exists.");
					return false;
				}
			}
			try
			{
				using (StreamWriter sw = new StreamWriter(filePath, append))
				{
					if (fieldsnames != null)
					{
						// The header must have as many names as the first row has columns. With a
						// header and an empty PointList, PointList[0] throws, and the catch turns
						// that into false.
						if (fieldsnames.Length != PointList[0].Length)
						{
							System.Windows.Forms.MessageBox.Show("Number of columns is not equal to number of fields names. WriteTxt3 error.");
							return false;
						}
						sw.Write(fieldsnames[0]);
						for (int j = 1; j < fieldsnames.Length; j++)
						{
							sw.Write(";" + fieldsnames[j]);
						}
						sw.Write("\r\n");
						sw.Flush();
					}
					for (int i = 0; i < PointList.Count; i++)
					{
						sw.Write(PointList[i][0]);
						for (int j = 1; j < PointList[0].Length; j++)
						{
							sw.Write(";" + PointList[i][j]);
						}
						sw.Write("\r\n");
						sw.Flush();
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same rules as the object overload, but columns and header names are separated by spaces.
		/// </summary>
		public static Boolean WriteTxt3(List<double[]> PointList, string filePath, string txtName, string[] fieldsnames, bool overwrite, bool append)
		{
			if (!Directory.Exists(filePath))
			{
				System.Windows.Forms.MessageBox.Show("Cannot save on specified path.");
				return false;
			}
			filePath = filePath + "\\" + txtName + ".txt";
			if (!overwrite && !append)
			{
				if (File.Exists(filePath))
				{
					System.Windows.Forms.MessageBox.Show("File " + txtName + ".txt already exists.");
					return false;
				}
			}
			try
			{
				using (StreamWriter sw = new StreamWriter(filePath, append))
				{
					if (fieldsnames != null)
					{
						// The writer is already open here, so with append false a rejected header
						// still leaves the file emptied.
						if (fieldsnames.Length != PointList[0].Length)
						{
							System.Windows.Forms.MessageBox.Show("Number of columns is not equal to number of fields names. WriteTxt3 error.");
							return false;
						}
						sw.Write(fieldsnames[0]);
						for (int j = 1; j < fieldsnames.Length; j++)
						{
							sw.Write(" " + fieldsnames[j]);
						}
						sw.Write("\r\n");
						sw.Flush();
					}
					for (int i = 0; i < PointList.Count; i++)
					{
						sw.Write(PointList[i][0]);
						for (int j = 1; j < PointList[0].Length; j++)
						{
							sw.Write(" " + PointList[i][j]);
						}
						sw.Write("\r\n");
						sw.Flush();
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Writes X, Y, Z and M of each point, space separated, with a trailing space. The header
		/// is not compared with these four columns.
		/// </summary>
		public static Boolean WriteTxt3(List<ESRI.ArcGIS.Geometry.Point> PointList, string filePath, string txtName, string[] fieldsnames, bool overwrite, bool append)
		{
			if (!Directory.Exists(filePath))
			{
				System.Windows.Forms.MessageBox.Show("Cannot save on specified path.");
				return false;
			}
			filePath = filePath + "\\" + txtName + ".txt";
			if (!overwrite && !append)
			{
				if (File.Exists(filePath))
				{
					System.Windows.Forms.MessageBox.Show("File " + txtName + ".txt already exists.");
					return false;
				}
			}
			try
			{
				using (StreamWriter sw = new StreamWriter(filePath, append))
				{
					if (fieldsnames != null)
					{
						sw.Write(fieldsnames[0]);
						for (int j = 1; j < fieldsnames.Length; j++)
						{
							sw.Write(" " + fieldsnames[j]);
						}
						sw.Write("\r\n");
						sw.Flush();
					}
					for (int i = 0; i < PointList.Count; i++)
					{
						sw.Write(PointList[i].X + " " + PointList[i].Y + " " + PointList[i].Z + " " + PointList[i].M + " ");
						sw.Write("\r\n");
						sw.Flush();
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// P counts as on segment AB when AP + PB equals AB within tolerance, with all three
		/// distances rounded to three decimals. Example: A (0,0), B (10,0) and P (5,1) give AP = PB
		/// = 5.099, a sum 0.198 above AB, so P matches only with tolerance 0.198 or more. Points
		/// beyond either end give larger sums, so only the segment matches, not its extension.
		/// </summary>
		public static Boolean PointOnLine(double Ax, double Ay, double Bx, double By, double Px, double Py, double tolerance)
		{
			try
			{
				double AB = System.Math.Round(System.Math.Sqrt(((Bx - Ax) * (Bx - Ax)) + ((By - Ay) * (By - Ay))), 3);
				double AP = System.Math.Round(System.Math.Sqrt(((Px - Ax) * (Px - Ax)) + ((Py - Ay) * (Py - Ay))), 3);
				double PB = System.Math.Round(System.Math.Sqrt(((Bx - Px) * (Bx - Px)) + ((By - Py) * (By - Py))), 3);
				if (System.Math.Abs(AB - (AP + PB)) <= tolerance)
				{
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\nError in CSBasic class.PointOnLine.");
			}
		}
		#endregion

		#region cs functions
		/// <summary>
		/// Width is the profile length in pixels plus 12, and height is depth in pixels plus the
		/// elevation range of profilePoints plus 20. Example at scale 10000 and 96 dpi: a 1000 m
		/// profile is 378 pixels, so the bitmap is 390 wide. profilePoints must not be empty.
		/// </summary>
		public static void CreateBitmap(int resolution, int scale, int depth)
		{
			int bWidth = 10 + MetersToPixels(csLength, resolution, scale);
			int bHeight = MetersToPixels(depth, resolution, scale);
			int minElev = MetersToPixels(MinElevation(), resolution, scale);
			int maxElev = MetersToPixels(MaxElevation(), resolution, scale);
			bmp = new Bitmap(bWidth + 2, bHeight + System.Math.Abs(minElev - maxElev) + 20);
			// The image stores resolution as its DPI, matching the inches-times-resolution
			// conversion in MetersToPixels.
			bmp.SetResolution(resolution, resolution);
		}

		// The heights of the whole profile drawn so far, every line's, not only the current
		// line's map points (cleared after each line is drawn).
		private static double MaxElevation()
		{
			double maxElev = profilePoints[0][1];
			for (int i = 1; i < profilePoints.Count; i++)
			{
				if (maxElev < profilePoints[i][1])
				{
					maxElev = profilePoints[i][1];
				}
			}
			return maxElev;
		}

		/// <summary>
		/// Same scan as MaxElevation, for the lowest height; profilePoints must not be empty.
		/// </summary>
		private static double MinElevation()
		{
			double minElev = profilePoints[0][1];
			for (int i = 1; i < profilePoints.Count; i++)
			{
				if (minElev > profilePoints[i][1])
				{
					minElev = profilePoints[i][1];
				}
			}
			return minElev;
		}

		/// <summary>
		/// Replaces profilePoints with evenly spaced distances i * step for every map sample but
		/// the last, which sits at csLength. Unlike CreateProfilePoints, it adds no startLength
		/// offset. Example: step 5 and four samples give distances 0, 5, 10 and csLength.
		/// </summary>
		public static void CreateTopoPoints()
		{
			profilePoints.Clear();
			for (int i = 0; i < mapPoints.Count - 1; i++)
			{
				double dX = i * System.Math.Round(step, 3);
				double dY = mapPoints[i][2];
				profilePoints.Add(new double[] { dX, dY });
			}
			profilePoints.Add(new double[] { csLength, mapPoints[mapPoints.Count - 1][2] });
			if (txtYes)
			{
				WriteTxt2(profilePoints, "profileTopoPoints");
			}
		}
		#endregion

		#region bezier
		#region create
		/// <summary>
		/// Appends one (distance, height) pair per point. The distance is the straight-line
		/// distance from (fX, fY) plus startLength, rounded to three decimals; start (0,0), point
		/// (3,4) and startLength 50 give 55. Only the first row is checked for three columns, and
		/// an empty list throws on listOfPoints[0].
		/// </summary>
		public static void CreateProfilePoints(double fX, double fY, List<double[]> listOfPoints)
		{
			if (listOfPoints[0].Length == 3)
			{
				double dX = 0;
				double dY = 0;
				for (int i = 0; i < listOfPoints.Count; i++)
				{
					dX = System.Math.Sqrt(System.Math.Pow(System.Math.Abs(fX - listOfPoints[i][0]), 2.0) + System.Math.Pow(System.Math.Abs(fY - listOfPoints[i][1]), 2.0));
					dX = System.Math.Round(dX + startLength, 3);
					dY = listOfPoints[i][2];
					profilePoints.Add(new double[] { dX, dY });
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("three column matrix is required (x, y, z).");
			}
		}

		/// <summary>
		/// Splits profilePoints into cubic segments that share end points (indices 0-3, 3-6, 6-9
		/// and so on) and samples each with t. With 10 points, j runs 0, 3, 6. A count that is not
		/// 3n+1 makes the last group read past the end, so PointsDivBy3 must run first.
		/// </summary>
		public static void CreateBezierPoints(int t)
		{
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			for (int j = 0; j < profilePoints.Count - 2; j = j + 3)
			{
				for (int i = 0; i < 4; i++)
				{
					list.Add(new double[] { profilePoints[i + j][0], profilePoints[i + j][1] });
				}
				Bezier2D(list, t);
				list.Clear();
			}
			if (txtYes)
			{
				WriteTxt2(bezierPoints, "bezierPoints");
			}
		}

		/// <summary>
		/// Fits curves to groups of six points that overlap by one (0-5, 5-10, ...). The last group
		/// is cut short where the index runs out; with 12 points it holds points 10 and 11. A final
		/// one-point group, as with 11 points, adds that point t - 1 times, since a one-point curve
		/// is constant. The end point is appended last because Bezier2D stops before t = 1.
		/// </summary>
		public static void CreateBezierPoints6(List<double[]> pointList, int t)
		{
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			for (int j = 0; j < pointList.Count / 5 + 1; j++)
			{
				for (int i = 0; i < 6; i++)
				{
					try
					{
						list.Add(new double[] { pointList[i + j * 5][0], pointList[i + j * 5][1] });
					}
					catch
					{
						break;
					}
				}
				Bezier2D(list, t);
				list.Clear();
			}
			bezierPoints.Add(new double[] { pointList[pointList.Count - 1][0], pointList[pointList.Count - 1][1] });
		}

		/// <summary>
		/// Same grouping as CreateBezierPoints6, reading X and Y from the geometry points.
		/// </summary>
		public static void CreateBezierPoints6P(List<ESRI.ArcGIS.Geometry.Point> pointList, int t)
		{
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			for (int j = 0; j < pointList.Count / 5 + 1; j++)
			{
				for (int i = 0; i < 6; i++)
				{
					try
					{
						list.Add(new double[] { pointList[i + j * 5].X, pointList[i + j * 5].Y });
					}
					catch
					{
						break;
					}
				}
				Bezier2D(list, t);
				list.Clear();
			}
			bezierPoints.Add(new double[] { pointList[pointList.Count - 1].X, pointList[pointList.Count - 1].Y });
		}

		/// <summary>
		/// Groups of eleven points overlapping by one (0-10, 10-20, ...), each a degree-10 curve,
		/// with the end point appended afterwards.
		/// </summary>
		public static void CreateBezierPoints11(List<double[]> pointList, int t)
		{
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			for (int j = 0; j < pointList.Count / 10 + 1; j++)
			{
				for (int i = 0; i < 11; i++)
				{
					try
					{
						list.Add(new double[] { pointList[i + j * 10][0], pointList[i + j * 10][1] });
					}
					catch
					{
						break;
					}
				}
				Bezier2D(list, t);
				list.Clear();
			}
			bezierPoints.Add(new double[] { pointList[pointList.Count - 1][0], pointList[pointList.Count - 1][1] });
			if (txtYes)
			{
				WriteTxt2(bezierPoints, "bezier11Points");
			}
		}

		/// <summary>
		/// Groups of four points overlapping by one, as in CreateBezierPoints, but on any list; a
		/// short last group is tolerated instead of requiring 3n+1 points.
		/// </summary>
		public static void CreateBezierPoints4(List<double[]> pointList, int t)
		{
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			for (int j = 0; j < pointList.Count / 3 + 1; j++)
			{
				for (int i = 0; i < 4; i++)
				{
					try
					{
						list.Add(new double[] { pointList[i + j * 3][0], pointList[i + j * 3][1] });
					}
					catch
					{
						break;
					}
				}
				Bezier2D(list, t);
				list.Clear();
			}
			bezierPoints.Add(new double[] { pointList[pointList.Count - 1][0], pointList[pointList.Count - 1][1] });
			if (txtYes)
			{
				WriteTxt2(bezierPoints, "bezier4Points");
			}
		}

		/// <summary>
		/// Draws each block of eleven points as a degree-10 curve, then a three-point joint around
		/// the shared point 10 + 10j. A block needs points up to index 11 + 10j; blocks that run
		/// short go to the catch. Example with 25 points: blocks 0 and 1 take the body, and block 2
		/// sends points 20 to 24 to the catch, with the first replaced by block 1's joint end.
		/// </summary>
		public static void CreateBezierPoints11Smooth(List<double[]> pointList, int t)
		{
			#region variables
			bezierPoints.Add(new double[] { pointList[0][0], pointList[0][1] });
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			double x = 0;
			double y = 0;
			double x1 = 0;
			double y1 = 0;
			double x2 = 0;
			double y2 = 0;
			double x3 = 0;
			double y3 = 0;
			double xStart = 0;
			double yStart = 0;
			double xJointStart = 0;
			double yJointStart = 0;
			double xJointEnd = 0;
			double yJointEnd = 0;
			#endregion
			for (int j = 0; j < pointList.Count / 10 + 1; j++)
			{
				try
				{
					#region body
					x1 = pointList[9 + j * 10][0];
					y1 = pointList[9 + j * 10][1];
					x2 = pointList[10 + j * 10][0];
					y2 = pointList[10 + j * 10][1];
					x3 = pointList[11 + j * 10][0];
					y3 = pointList[11 + j * 10][1];
					xJointStart = (4 * x2 + x1) / 5;
					yJointStart = (4 * y2 + y1) / 5;

					xJointEnd = (4 * x2 + x3) / 5;
					yJointEnd = (4 * y2 + y3) / 5;

					// The first control point is pulled a fifth of the way toward the next one.
					// xJointStart and xJointEnd lie a fifth of the way from point 10 toward points 9 and
					// 11. This makes the 11-point curve and the short 3-point joint curve meet
					// with matching direction.
					xStart = (4 * pointList[j * 10][0] + pointList[1 + j * 10][0]) / 5;
					yStart = (4 * pointList[j * 10][1] + pointList[1 + j * 10][1]) / 5;

					list.Add(new double[] { xStart, yStart });
					for (int i = 1; i < 10; i++)
					{
						x = pointList[i + j * 10][0];
						y = pointList[i + j * 10][1];
						list.Add(new double[] { x, y });
					}
					list.Add(new double[] { xJointStart, yJointStart });
					// Thirteen samples give twelve points, from t = 0 up to t = 11/12; the curve's
					// end, xJointStart, comes from the next call.
					Bezier2D(list, 13);
					list.Clear();

					list.Add(new double[] { xJointStart, yJointStart });
					list.Add(new double[] { x2, y2 });
					list.Add(new double[] { xJointEnd, yJointEnd });
					// With cpts 2, Bezier2D adds only the t = 0 point, which is xJointStart
					// itself.
					Bezier2D(list, 2);
					list.Clear();
					#endregion
				}
				catch
				{
					// Near the end, the indices run out and an exception jumps here before the list
					// is filled. The points left from the last joint on are then drawn with t samples.
					for (int i = j * 10; i < pointList.Count; i++)
						list.Add(i == j * 10 && j > 0 ? new double[] { xJointEnd, yJointEnd } : new double[] { pointList[i][0], pointList[i][1] });
					Bezier2D(list, t);
					list.Clear();
				}
			}
			bezierPoints.Add(new double[] { pointList[pointList.Count - 1][0], pointList[pointList.Count - 1][1] });
			if (txtYes)
			{
				WriteTxt2(bezierPoints, "bezier11sPoints");
			}
		}

		/// <summary>
		/// Groups of three points, two apart (0-2, 2-4, ...), each sampled with cpts 3, which adds
		/// the points at t = 0 and t = 0.5. A short last group is drawn with the points it has, and
		/// an empty one adds nothing.
		/// </summary>
		public static void CreateBezierPoints3(List<double[]> pointList, int t)
		{
			CreateFactorialTable();
			List<double[]> list = new List<double[]>();
			double x = 0;
			double y = 0;
			for (int j = 0; j < pointList.Count / 2 + 1; j++)
			{
				try
				{
					for (int i = 0; i < 3; i++)
					{
						x = pointList[i + j * 2][0];
						y = pointList[i + j * 2][1];
						list.Add(new double[] { x, y });
					}
				}
				catch
				{ }
				Bezier2D(list, 3);
				list.Clear();
			}
			bezierPoints.Add(new double[] { pointList[pointList.Count - 1][0], pointList[pointList.Count - 1][1] });
			if (txtYes)
			{
				WriteTxt2(bezierPoints, "bezier3Points");
			}
		}

		public static void CreateBezierPoints4s(int t)
		{
		}
		#endregion

		#region 2d function
		/// <summary>
		/// Looks up n!; there is no entry above 32, so larger n throws.
		/// </summary>
		private static double factorial(int n)
		{
			if (n < 0)
			{
				throw new System.Exception("n is less than 0");
			}
			if (n > 32)
			{
				throw new System.Exception("n is greater than 32");
			}
			return FactorialLookup[n];
		}

		/// <summary>
		/// Rebuilt on every call; each Bezier builder calls it before sampling.
		/// </summary>
		private static void CreateFactorialTable()
		{
			//really should use tgamma, but it's not in all C implementations
			FactorialLookup = new[] { 1d,
				1d,
				2d,
				6d,
				24d,
				120d,
				720d,
				5040d,
				40320d,
				362880d,
				3628800d,
				39916800d,
				479001600d,
				6227020800d,
				87178291200d,
				1307674368000d,
				20922789888000d,
				355687428096000d,
				6402373705728000d,
				121645100408832000d,
				2432902008176640000d,
				51090942171709440000d,
				1124000727777607680000d,
				25852016738884976640000d,
				620448401733239439360000d,
				15511210043330985984000000d,
				403291461126605635584000000d,
				10888869450418352160768000000d,
				304888344611713860501504000000d,
				8841761993739701954543616000000d,
				265252859812191058636308480000000d,
				8222838654177922817725562880000000d,
				263130836933693530167218012160000000d };
		}

		/// <summary>
		/// Binomial coefficient n! / (i! (n - i)!); Ni(3, 1) = 6 / (1 * 2) = 3. Because n is the
		/// control point count minus one, a curve can have at most 33 control points.
		/// </summary>
		private static double Ni(int n, int i)
		{
			double a1 = factorial(n);
			double a2 = factorial(i);
			double a3 = factorial(n - i);
			return a1 / (a2 * a3);
		}

		/// <summary>
		/// Returns C(n, i) t^i (1 - t)^(n - i). Example: n 3, i 1 and t 0.5 give 3 * 0.5 * 0.25 =
		/// 0.375.
		/// </summary>
		private static double Bernstein(int n, int i, double t)
		{

			double ti;
			double tni;

			/* Prevent problems with pow() */

			if (t == 0.0 && i == 0)
				ti = 1.0;
			else
				ti = System.Math.Pow(t, i);

			if (n == i && t == 1.0)
				tni = 1.0;
			else
				tni = System.Math.Pow((1 - t), (n - i));

			//Bernstein basis
			return Ni(n, i) * ti * tni;
		}

		/// <summary>
		/// Samples the Bezier curve with control points b at cpts - 1 values of t (0, dt, ..., 1 -
		/// dt, with dt = 1 / (cpts - 1)), so the end point at t = 1 is not produced. Example: cpts
		/// 4 gives t = 0, 1/3 and 2/3. Callers append the last point themselves or rely on the next
		/// segment starting there.
		/// </summary>
		public static void Bezier2D(List<double[]> b, int cpts)
		{
			int np = b.Count;
			int j;
			double x, y;
			double t, dt;

			x = y = 0.0;
			t = 0.0;
			dt = 1.0 / (cpts - 1);
			for (int i = 1; i != (cpts); i++)
			{
				/* Prevent accumulations of t exceeding 1.0 */
				if ((1.0 - t) < 5e-6) t = 1.0;

				j = 0;
				for (int ii = 0; ii != np; ii++)
				{
					double basis = Bernstein(np - 1, ii, t);
					x += basis * b[j][0];
					y += basis * b[j][1];
					j++;
				}

				// A point whose x and y sum to exactly zero, such as the origin or (5, -5), is
				// left out.
				if (x + y != 0)
				{
					bezierPoints.Add(new double[] { x, y });
				}
				x = y = 0.0;
				t += dt;
			}
		}
		#endregion

		#region draw and create bitmap
		/// <summary>
		/// Draws profilePoints, not bezierPoints, as cubic Bezier control points with GDI+
		/// DrawBeziers. x is offset 5 pixels to match the frame. y is maxElev + 10 minus the height
		/// in pixels, so the highest point sits 10 pixels from the top and higher ground is drawn
		/// higher.
		/// </summary>
		public static void DrawBeziersLine(int resolution, int scale)
		{
			gr = Graphics.FromImage(bmp);
			Pen p = new Pen(Brushes.Red);
			System.Drawing.Point[] pointArray = new System.Drawing.Point[profilePoints.Count];

			int maxElev = MetersToPixels(MaxElevation(), resolution, scale);

			for (int i = 0; i < profilePoints.Count; i++)
			{
				double dX = profilePoints[i][0];
				double dY = profilePoints[i][1];
				int pdX = MetersToPixels(dX, resolution, scale) + 5;
				int pdY = MetersToPixels(dY, resolution, scale);
				pdY = maxElev + 10 - pdY;
				pointArray[i] = new System.Drawing.Point(pdX, pdY);
			}
			try
			{
				gr.DrawBeziers(p, pointArray);
			}
			catch
			{
				// DrawBeziers throws when the count is not 3n+1; only this message is shown, and
				// the line is not drawn.
				System.Windows.Forms.MessageBox.Show("Number of points sent to DrawBezier must be divisible by 3 plus 1.");
			}
		}

		/// <summary>
		/// Draws an open frame starting at y 1: left side, bottom at depth, and right side at
		/// csLength, with the same 5-pixel x offset as the profile. Then it draws a rectangle of
		/// 1000 m by 15 m in pixels whose top lies 100 m below the depth line.
		/// </summary>
		public static void CreateCSFrame(int resolution, int scale, int depth)
		{
			gr = Graphics.FromImage(bmp);
			Pen p = new Pen(Brushes.Black);
			System.Drawing.Point[] pointArray = new System.Drawing.Point[4];
			pointArray[0] = new System.Drawing.Point(5, 1);
			pointArray[1] = new System.Drawing.Point(5, 10 + MetersToPixels(depth, resolution, scale));
			pointArray[2] = new System.Drawing.Point(5 + MetersToPixels(csLength, resolution, scale), 10 + MetersToPixels(depth, resolution, scale));
			pointArray[3] = new System.Drawing.Point(5 + MetersToPixels(csLength, resolution, scale), 1);

			gr.DrawLines(p, pointArray);

			System.Drawing.Point area = new System.Drawing.Point(1, MetersToPixels(depth, resolution, scale) + MetersToPixels(100, resolution, scale));
			gr.DrawRectangle(p, new Rectangle(5, MetersToPixels(depth, resolution, scale) + MetersToPixels(100, resolution, scale), MetersToPixels(1000, resolution, scale), MetersToPixels(15, resolution, scale)));
		}

		/// <summary>
		/// Converts ground meters to pixels at map scale 1:scale: meters * 100 / scale gives
		/// centimeters on paper, dividing by 2.54 gives inches, and multiplying by resolution gives
		/// pixels. Example: 1000 m at scale 10000 and 96 dpi is 10 cm, 3.94 in, 378 pixels.
		/// </summary>
		private static int MetersToPixels(double meters, int resolution, int scale)
		{
			return Convert.ToInt32((meters / (scale / 100.0) / 2.54) * resolution);
		}

		/// <summary>
		/// Bitmap.Save with only a path keeps the bitmap's own format; for a bitmap made in memory,
		/// as here, GDI+ writes PNG whatever the extension. A bare file name yields an empty folder
		/// name, so nothing is saved.
		/// </summary>
		public static void ExportToJPG(string fullpath)
		{
			// The save only happens when the folder of fullpath exists; an existing image is
			// overwritten.
			if (!FolderExists(Path.GetDirectoryName(fullpath)))
			{
				System.Windows.Forms.MessageBox.Show("Specified path doesn't exist.");
			}
			else
				bmp.Save(fullpath);
		}
		#endregion

		#endregion

		#region other
		/// <summary>
		/// Returns a dialog rooted at My Computer, without a new-folder button; GetPath shows it.
		/// </summary>
		public static FolderBrowserDialog BrowserDialog()
		{
			FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
			try
			{
				folderBrowserDialog1.ShowNewFolderButton = false;
				folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\nError in folderBrowserDialog class.BrowserDialog.");
			}
			return folderBrowserDialog1;
		}

		/// <summary>
		/// Shows the dialog modally; any result but OK, such as cancel, yields an empty string.
		/// </summary>
		public static string GetPath(FolderBrowserDialog folderBrowserDialog1)
		{
			DialogResult result = folderBrowserDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				return folderBrowserDialog1.SelectedPath;
			}
			else
				return "";
		}
		#endregion

		#region not needed
		/// <summary>
		/// Resets the point lists and both lengths, so the next ProfileLine starts a new profile at
		/// distance 0; add, exagg and the loaded grids are kept.
		/// </summary>
		public static void ClearLists()
		{
			mapPoints.Clear();
			profilePoints.Clear();
			bezierPoints.Clear();
			csLength = 0;
			startLength = 0;
		}
		#endregion

		#region Intersections
		/// <summary>
		/// Looks up heights for the points of intArray, appends them to profilePoints as distances
		/// from (fX, fY) plus startLength, and marks every entry of profilePoints on the current
		/// bitmap. bmp must already exist, so a profile has to be drawn first. Any failure is
		/// rethrown with the original message and a reminder.
		/// </summary>
		public static void Intersections(double cellsize, double fX, double fY, int resolution, int scale)
		{
			try
			{
				if ((intArray != null) && (myArray != null))
				{
					CreateProfilePoints(fX, fY, CreateMapIntPointList(cellsize));
					DrawPoints(profilePoints, resolution, scale);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Specify the dmr txt file and the intersection txt file first.");
					return;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message + "\r\n2Specify the dmr txt file and the intersection txt file first.");
			}
		}

		/// <summary>
		/// Returns (x, y, height) for each intArray row, in file order.
		/// </summary>
		private static List<double[]> CreateMapIntPointList(double cellsize)
		{
			List<double[]> list = new List<double[]>();
			double dx = 0;
			double dy = 0;
			double height = 0;
			for (int i = 0; i < intArray.GetLength(0); i++)
			{
				dx = intArray[i, 0];
				dy = intArray[i, 1];
				height = 0;
				for (int j = 0; j < myArray.GetLength(0); j++)
				{
					// Same cell lookup as for profile samples, except height is reset to 0 for each
					// point, so points off the grid get height 0.
					if (dx - myArray[j, 0] < cellsize && dx - myArray[j, 0] >= 0 && dy - myArray[j, 1] < cellsize && dy - myArray[j, 1] >= 0)
					{
						height = myArray[j, 2] * exagg;
					}
				}
				list.Add(new double[] { dx, dy, height });
			}
			if (txtYes)
			{
				WriteTxt2(list, "intPoints");
			}
			return list;
		}

		/// <summary>
		/// Draws a 2 by 2 pixel square outline with its top-left corner at each point, using the
		/// same x offset and y flip as the profile line.
		/// </summary>
		private static void DrawPoints(List<double[]> pointList, int resolution, int scale)
		{
			gr = Graphics.FromImage(bmp);
			Pen p = new Pen(Brushes.Black);
			// This uses the same vertical reference as DrawBeziersLine, the highest point of
			// profilePoints.
			int maxElev = MetersToPixels(MaxElevation(), resolution, scale);
			if (pointList != null)
			{
				for (int i = 0; i < pointList.Count; i++)
				{
					double dX = pointList[i][0];
					double dY = pointList[i][1];
					int pdX = MetersToPixels(dX, resolution, scale) + 5;
					int pdY = MetersToPixels(dY, resolution, scale);
					pdY = maxElev + 10 - pdY;
					gr.DrawRectangle(p, new Rectangle(pdX, pdY, 2, 2));
				}
			}
		}
		#endregion

	}
}
