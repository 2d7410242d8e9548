// Stand-in for the Sesam programs the analysis (GALDALOR.Sesam) starts: Wajac, Sestra, Splice, gensod, Framework and Xtract.
// One console program, copied under each program's name; it does what the copy's name says. Each reads the input the
// code writes into its working folder (WAJAC.INP, SESTRA.INP, splice.inp, gensod.inp, the Framework journal named by
// /command=) and writes the files the next step parses, all computed from that input:
//   Wajac     wave loads of an irregular sea (harmonic components from Hs, Tz and the seed) on the submerged nodes of
//             <MODEL>T1.FEM: <OUTPUT>L1.FEM (one BNLOAD card per node and time step, node by node), <OUTPUT>S1.FEM
//             (TILO/LCOM time and load case ranges), WAJAC.LIS, and <OUTPUT>1.SER (surface elevation) when asked.
//   Sestra    the structure as a cantilever of bending stiffness EI fixed at its lowest node (a lateral force F at
//             height h moves its node by F h^3 / 3EI, an axial one by F h / EA); node masses from BNMASS, gravity from
//             BGRAV. Static/dynamic runs write <LOADS>R1.SIN (RVNODDIS per load case and node), the pile reduction
//             <MODEL>M21.SIF (pile head loads), the retracking <LOADS>R21.SIN, the BHawC reduction <LOADS>M1.SIF
//             (GNODE, AMDMASS, AMDSTIFF, AMDLOAD at the BNBCD interface node), the eigenvalue run its frequencies;
//             always SESTRA.LIS ("*** ERROR" lines for faults in the input).
//   gensod    soil.10: the lateral spring of each soil layer of gensod.inp (modulus times layer thickness).
//   Splice    <MODEL>U21.SIF: pile head displacements (pile head load / soil spring) for NUMVEC load vectors.
//   Framework <PREFIX>F<n>.SIN: per node (or beam) a fatigue damage per second (rainflow count of the bending stress
//             from the R SIN displacements, or from the beam end forces of a converted result file; Miner sum on the
//             SN curve of the journal) as RVFATDAM/TDFATDAM cards; FRAMEWORK.MOD and Framework.mlg. With /status=old it
//             reopens FRAMEWORK.MOD.
//   Xtract    <archive>.XTR: the cards of the archive given as argument, counted by name.
// SIN/SIF/FEM files are formatted Sesam interface files (stubs/GALDALOR.Sesam.Commons SifReader reads them; the SIN
// layout is the one of the native SIFTOOL stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GALDALOR.Sesam.Commons.IO;

namespace SesamPrograms
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string name = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).ToLowerInvariant();
            try
            {
                switch (name)
                {
                    case "wajac": return Wajac.Run();
                    case "sestra": return Sestra.Run();
                    case "gensod": return Soil.Gensod();
                    case "splice": return Soil.Splice();
                    case "framework": return Framework.Run(args);
                    case "xtract": return Xtract.Run(args);
                    default:
                        Console.Error.WriteLine("Run this program as Wajac, Sestra, Splice, gensod, Framework or Xtract, not as " + name);
                        return 2;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 3;
            }
        }
    }

    /// <summary>Keyword input: each line not starting with "C " or "%" is a keyword followed by blank-separated values.</summary>
    internal class Input
    {
        private readonly Dictionary<string, string[]> lines = new Dictionary<string, string[]>();

        public Input(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0 || line.StartsWith("C ") || line.StartsWith("%")) continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                lines[parts[0].ToUpperInvariant()] = parts.Skip(1).ToArray();
            }
        }

        public bool Has(string keyword)
        {
            return lines.ContainsKey(keyword);
        }

        public string Text(string keyword, int index = 0)
        {
            string[] values;
            if (!lines.TryGetValue(keyword, out values) || values.Length <= index)
                throw new InvalidDataException("Keyword " + keyword + " (value " + (index + 1) + ") missing in the input");
            return values[index];
        }

        public double Number(string keyword, int index)
        {
            return double.Parse(Text(keyword, index), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Reads and writes formatted Sesam interface files (8-character name, 16-character fields, 4 a line).</summary>
    internal static class Sif
    {
        public static List<SifCard> Read(string file)
        {
            var cards = new List<SifCard>();
            using (var stream = File.OpenRead(file))
            {
                var reader = new SifReader(stream);
                SifCard card;
                while ((card = reader.ReadCard()) != null)
                    cards.Add(card);
            }
            return cards;
        }

        public static string Field(double value)
        {
            return value.ToString("0.00000000E+00", CultureInfo.InvariantCulture).PadLeft(16);
        }

        /// <summary>A card with its fields 4 a line, the last line zero-filled.</summary>
        public static void Card(TextWriter writer, string name, IList<double> fields, params string[] textLines)
        {
            int lines = Math.Max(1, (fields.Count + 3) / 4);
            for (int line = 0; line < lines; line++)
            {
                var text = new StringBuilder((line == 0 ? name : "").PadRight(8));
                for (int i = line * 4; i < line * 4 + 4; i++)
                    text.Append(Field(i < fields.Count ? fields[i] : 0.0));
                writer.WriteLine(text);
            }
            foreach (string textLine in textLines)
                writer.WriteLine(new string(' ', 8) + textLine);
        }

        /// <summary>A matrix or vector card as the M file has it: a header line, then the data line by line with the
        /// last line only as long as the data.</summary>
        public static void DataCard(TextWriter writer, string name, double[] header, double[] data)
        {
            Card(writer, name, header);
            for (int i = 0; i < data.Length; i += 4)
                writer.WriteLine(new string(' ', 8) + string.Concat(data.Skip(i).Take(4).Select(Field)));
        }
    }

    /// <summary>The structure of a FEM file: node coordinates, masses, the BHawC interface node.</summary>
    internal class Structure
    {
        public const double BendingStiffness = 1.0e11; // EI [N m2]
        public const double AxialStiffness = 5.0e10; // EA [N]
        public readonly SortedDictionary<int, double[]> Nodes = new SortedDictionary<int, double[]>();
        public readonly Dictionary<int, double> Mass = new Dictionary<int, double>();
        public readonly List<double[]> Gravity = new List<double[]>();
        public int InterfaceNode;

        public Structure(string femFile)
        {
            foreach (var card in Sif.Read(femFile))
            {
                if (card.Ident == "GCOORD") Nodes[(int)card.Data[0]] = new[] { card.Data[1], card.Data[2], card.Data[3] };
                else if (card.Ident == "BNMASS") Mass[(int)card.Data[0]] = card.Data[2];
                else if (card.Ident == "BGRAV") Gravity.Add(card.Data);
                else if (card.Ident == "BNBCD" && card.Data.Length > 2 && (int)card.Data[2] == 4) InterfaceNode = (int)card.Data[0];
            }
            if (Nodes.Count == 0) throw new InvalidDataException("No GCOORD card in " + Path.GetFileName(femFile));
        }

        public double Base { get { return Nodes.Values.Min(c => c[2]); } }

        public double MassOf(int node)
        {
            double m;
            return Mass.TryGetValue(node, out m) ? m : 0.0;
        }

        /// <summary>Height of the node above the fixed base, at least 1 m.</summary>
        public double Height(int node)
        {
            return Math.Max(1.0, Nodes[node][2] - Base);
        }

        /// <summary>Displacement of the node under the force vector (fx, fy, fz) on it.</summary>
        public double[] Displacement(int node, double[] force)
        {
            double h = Height(node);
            double lateral = h * h * h / (3 * BendingStiffness);
            return new[] { force[0] * lateral, force[1] * lateral, force[2] * h / AxialStiffness };
        }
    }

    /// <summary>Node loads per load case of a load file (BNLOAD) plus the gravity (BGRAV) of the model and the load file.</summary>
    internal class Loads
    {
        public readonly SortedDictionary<int, Dictionary<int, double[]>> Cases = new SortedDictionary<int, Dictionary<int, double[]>>();

        public Loads(Structure structure, string loadFile, List<string> errors)
        {
            var gravity = new List<double[]>(structure.Gravity);
            foreach (var card in Sif.Read(loadFile))
            {
                if (card.Ident == "BGRAV") gravity.Add(card.Data);
                if (card.Ident != "BNLOAD") continue;
                int lc = (int)card.Data[0], node = (int)card.Data[4];
                if (!structure.Nodes.ContainsKey(node))
                {
                    errors.Add(string.Format("*** ERROR: load case {0} loads node {1}, which is not in the model", lc, node));
                    continue;
                }
                Add(lc, node, card.Data.Skip(6).Take(6).ToArray());
            }
            foreach (var g in gravity)
            {
                int lc = (int)g[0];
                foreach (int node in structure.Nodes.Keys)
                {
                    double m = structure.MassOf(node);
                    Add(lc, node, new[] { m * At(g, 4), m * At(g, 5), m * At(g, 6), 0, 0, 0 });
                }
            }
        }

        private static double At(double[] data, int i)
        {
            return i < data.Length ? data[i] : 0.0;
        }

        private void Add(int lc, int node, double[] force)
        {
            Dictionary<int, double[]> nodes;
            if (!Cases.TryGetValue(lc, out nodes)) Cases[lc] = nodes = new Dictionary<int, double[]>();
            double[] sum;
            if (!nodes.TryGetValue(node, out sum)) nodes[node] = sum = new double[6];
            for (int i = 0; i < 6 && i < force.Length; i++) sum[i] += force[i];
        }

        /// <summary>Sum of the forces of one load case and their moments about the point.</summary>
        public double[] Resultant(int lc, Structure structure, double[] point)
        {
            var r = new double[6];
            foreach (var nodeLoad in Cases[lc])
            {
                double[] f = nodeLoad.Value, p = structure.Nodes[nodeLoad.Key];
                double dx = p[0] - point[0], dy = p[1] - point[1], dz = p[2] - point[2];
                r[0] += f[0]; r[1] += f[1]; r[2] += f[2];
                r[3] += f[3] + dy * f[2] - dz * f[1];
                r[4] += f[4] + dz * f[0] - dx * f[2];
                r[5] += f[5] + dx * f[1] - dy * f[0];
            }
            return r;
        }
    }

    internal static class Wajac
    {
        private const double G = 9.81, Rho = 1025.0, Cd = 1.0, Cm = 2.0, Diameter = 1.0;

        public static int Run()
        {
            var inp = new Input("WAJAC.INP");
            string model = inp.Text("MODEL"), output = inp.Text("OUTPUT");
            int firstLoadCase = (int)inp.Number("LOADCASE", 0);
            double depth = inp.Number("DEPTH", 0), hs = inp.Number("SPECTRUM", 1), tz = inp.Number("SPECTRUM", 2);
            double seed = inp.Number("SEASIM", 1), direction = inp.Number("DIRECTION", 0) * Math.PI / 180;
            double dt = inp.Number("TIME", 1);
            int steps = (int)Math.Round(inp.Number("TIME", 2));
            var lis = new List<string> { "WAJAC (stand-in)  MODEL " + model + "T1.FEM  OUTPUT " + output };

            var structure = new Structure(model + "T1.FEM");
            // Irregular sea: five harmonic components around Tz with random phases from the seed, their amplitudes
            // giving the significant wave height Hs = 4 sqrt(variance).
            var random = new Random((int)seed);
            double[] factors = { 0.7, 0.85, 1.0, 1.2, 1.5 };
            double amplitude = hs / 4 * Math.Sqrt(2.0 / factors.Length);
            var omega = factors.Select(f => 2 * Math.PI / Math.Max(tz * f, 0.1)).ToArray();
            var phase = factors.Select(f => random.NextDouble() * 2 * Math.PI).ToArray();
            var wet = structure.Nodes.Where(n => n.Value[2] <= 0 && n.Value[2] >= -depth).Select(n => n.Key).ToList();

            using (var l = new StreamWriter(output + "L1.FEM"))
            {
                foreach (int node in wet)
                {
                    double z = structure.Nodes[node][2];
                    for (int k = 0; k < steps; k++)
                    {
                        double t = k * dt, u = 0, a = 0;
                        for (int i = 0; i < omega.Length; i++)
                        {
                            double decay = Math.Exp(omega[i] * omega[i] / G * z);
                            u += amplitude * omega[i] * decay * Math.Cos(omega[i] * t + phase[i]);
                            a -= amplitude * omega[i] * omega[i] * decay * Math.Sin(omega[i] * t + phase[i]);
                        }
                        // Morison force per metre on a member of unit diameter, taken over one metre at the node.
                        double f = 0.5 * Rho * Cd * Diameter * u * Math.Abs(u) + Rho * Cm * Math.PI * Diameter * Diameter / 4 * a;
                        Sif.Card(l, "BNLOAD", new double[] { firstLoadCase + k, 1, 0, 0, node, 6, f * Math.Cos(direction), f * Math.Sin(direction), 0, 0, 0, 0 });
                    }
                }
                Sif.Card(l, "IEND", new double[] { 0, 0, 0, 0 });
            }
            using (var s = new StreamWriter(output + "S1.FEM"))
            {
                s.WriteLine(Ranges("TILO", 0.0, dt, (steps - 1) * dt));
                s.WriteLine(Ranges("LCOM", firstLoadCase, 1, firstLoadCase + steps - 1));
            }
            if (inp.Has("SERIES"))
            {
                using (var ser = new StreamWriter(output + "1.SER"))
                {
                    ser.WriteLine("WAJAC (stand-in) surface elevation at the origin");
                    ser.WriteLine("HS " + Num(hs) + " TZ " + Num(tz) + " SEED " + Num(seed));
                    ser.WriteLine("TIME STEP " + Num(dt) + " STEPS " + steps);
                    ser.WriteLine("ELEVATION [m]");
                    for (int k = 0; k < steps; k++)
                    {
                        double eta = 0;
                        for (int i = 0; i < omega.Length; i++) eta += amplitude * Math.Cos(omega[i] * k * dt + phase[i]);
                        ser.Write(eta.ToString("0.0000", CultureInfo.InvariantCulture).PadLeft(10));
                        if (k % 8 == 7 || k == steps - 1) ser.WriteLine();
                    }
                }
            }
            if (wet.Count == 0) lis.Add("*** ERROR: no node of " + model + "T1.FEM lies between the sea bed and the still water level");
            lis.Add(string.Format("NODES LOADED {0}  LOAD CASES {1} TO {2}  TIME STEP {3}  HS {4}  TZ {5}", wet.Count, firstLoadCase, firstLoadCase + steps - 1, Num(dt), Num(hs), Num(tz)));
            lis.Add("END OF WAJAC");
            File.WriteAllLines("WAJAC.LIS", lis);
            return 0;
        }

        /// <summary>A TILO/LCOM line: name, two 10-wide fields, then start, step and end at columns 30, 40 and 50.</summary>
        private static string Ranges(string name, double start, double step, double end)
        {
            return name.PadRight(10) + "1.".PadLeft(10) + "2.".PadLeft(10) + Num(start).PadLeft(10) + Num(step).PadLeft(10) + Num(end).PadLeft(10);
        }

        internal static string Num(double value)
        {
            return value.ToString("0.0000", CultureInfo.InvariantCulture);
        }
    }

    internal static class Sestra
    {
        public static int Run()
        {
            var lis = new List<string>();
            var inp = new Input("SESTRA.INP");
            string model = inp.Text("MODEL"), loads = inp.Text("LOADS"), analysis = inp.Text("ANALYSIS");
            lis.Add("SESTRA (stand-in)  ANALYSIS " + analysis + "  MODEL " + model + "T1.FEM  LOADS " + loads + "L1.FEM");
            var structure = new Structure(model + "T1.FEM");
            switch (analysis)
            {
                case "STATIC":
                case "DYNAMIC-TIME-INTEGRATION":
                case "DYNAMIC-MODAL-SUPERPOSITION":
                    WriteResults(structure, new Loads(structure, loads + "L1.FEM", lis), null, loads, "R1.SIN", lis);
                    break;
                case "REDUCTION":
                    PileReduction(structure, new Loads(structure, loads + "L1.FEM", lis), model, lis);
                    break;
                case "RETRACKING":
                    WriteResults(structure, new Loads(structure, loads + "L1.FEM", lis), ReadPileHeads(model + "U21.SIF"), loads, "R21.SIN", lis);
                    break;
                case "SUPERELEMENT-REDUCTION":
                    SuperElement(structure, new Loads(structure, loads + "L1.FEM", lis), loads + "M1.SIF", lis);
                    break;
                case "EIGENVALUE":
                    Eigenvalues(structure, (int)inp.Number("EIGEN", 0), loads + "R1.SIN", lis);
                    break;
                default:
                    lis.Add("*** ERROR: unknown analysis " + analysis);
                    break;
            }
            lis.Add("END OF SESTRA");
            File.WriteAllLines("SESTRA.LIS", lis);
            return 0;
        }

        /// <summary>R SIN: the nodes, then per load case and node RVNODDIS (NFIELD, case, node, time, 3 displacements,
        /// 3 rotations); the time of a load case comes from the TILO/LCOM ranges of the S file. The pile head
        /// displacements, when given, move every node with the structure.</summary>
        private static void WriteResults(Structure structure, Loads loads, Dictionary<int, double[]> pileHead, string prefix, string result, List<string> lis)
        {
            string sinFile = prefix + result;
            double timeStart = 0, timeStep = 1, firstCase = 1, maximum = 0;
            if (File.Exists(prefix + "S1.FEM"))
            {
                foreach (string line in File.ReadAllLines(prefix + "S1.FEM").Where(l => l.Length >= 50))
                {
                    if (line.StartsWith("TILO")) { timeStart = Soil.Parse(line.Substring(30, 10)); timeStep = Soil.Parse(line.Substring(40, 10)); }
                    if (line.StartsWith("LCOM")) firstCase = Soil.Parse(line.Substring(30, 10));
                }
            }
            using (var sin = new StreamWriter(sinFile))
            {
                Sif.Card(sin, "IDENT", new double[] { 1, 1, 3 });
                foreach (var node in structure.Nodes)
                    Sif.Card(sin, "GCOORD", new[] { node.Key, node.Value[0], node.Value[1], node.Value[2] });
                foreach (var lc in loads.Cases)
                {
                    foreach (int node in structure.Nodes.Keys)
                    {
                        double[] f;
                        if (!lc.Value.TryGetValue(node, out f)) f = new double[6];
                        double[] u = structure.Displacement(node, f);
                        double[] head;
                        if (pileHead != null && pileHead.TryGetValue(lc.Key, out head))
                            for (int i = 0; i < 3; i++) u[i] += head[i];
                        maximum = Math.Max(maximum, Math.Sqrt(u[0] * u[0] + u[1] * u[1] + u[2] * u[2]));
                        Sif.Card(sin, "RVNODDIS", new[] { 10, lc.Key, node, timeStart + (lc.Key - firstCase) * timeStep, u[0], u[1], u[2], 0, 0, 0 });
                    }
                }
                Sif.Card(sin, "IEND", new double[] { 0, 0, 0, 0 });
            }
            lis.Add(string.Format("LOAD CASES {0}  NODES {1}  LARGEST DISPLACEMENT {2} m  RESULTS {3}", loads.Cases.Count, structure.Nodes.Count, maximum.ToString("0.000E+00", CultureInfo.InvariantCulture), sinFile));
        }

        /// <summary>M21 SIF: the resultant load of each load case at the centre of the pile heads (the nodes of the
        /// superelement 21 file) as AMDLOAD.</summary>
        private static void PileReduction(Structure structure, Loads loads, string model, List<string> lis)
        {
            var piles = new Structure(model + "T21.FEM");
            var heads = piles.Nodes.Keys.ToList();
            var centre = new[] { heads.Average(n => piles.Nodes[n][0]), heads.Average(n => piles.Nodes[n][1]), heads.Average(n => piles.Nodes[n][2]) };
            using (var m = new StreamWriter(model + "M21.SIF"))
            {
                foreach (int node in heads)
                    Sif.Card(m, "GNODE", new double[] { node, node, 6, 123456 });
                foreach (int lc in loads.Cases.Keys)
                {
                    double[] r = loads.Resultant(lc, structure, centre);
                    Sif.DataCard(m, "AMDLOAD", new double[] { 21, 1, 1, lc }, new double[] { 1, 6 }.Concat(r).ToArray());
                }
            }
            lis.Add(string.Format("PILE HEADS {0}  LOAD CASES {1}  RESULTS {2}M21.SIF", heads.Count, loads.Cases.Count, model));
        }

        private static Dictionary<int, double[]> ReadPileHeads(string file)
        {
            return Sif.Read(file).Where(c => c.Ident == "RVNODDIS").ToDictionary(c => (int)c.Data[1], c => c.Data.Skip(4).Take(3).ToArray());
        }

        /// <summary>M1 SIF of the BHawC super-element: mass, stiffness and the load vector of each load case at the
        /// interface node (BNBCD code 4).</summary>
        private static void SuperElement(Structure structure, Loads loads, string mFile, List<string> lis)
        {
            int node = structure.InterfaceNode;
            if (node == 0 || !structure.Nodes.ContainsKey(node))
            {
                lis.Add("*** ERROR: no interface node (BNBCD with code 4) in the model");
                return;
            }
            double[] p = structure.Nodes[node];
            double h = structure.Height(node), ei = Structure.BendingStiffness;
            var mass = new double[36];
            foreach (var n in structure.Nodes)
            {
                double m = structure.MassOf(n.Key), dx = n.Value[0] - p[0], dy = n.Value[1] - p[1], dz = n.Value[2] - p[2];
                mass[0] += m; mass[7] += m; mass[14] += m;
                mass[21] += m * (dy * dy + dz * dz); mass[28] += m * (dx * dx + dz * dz); mass[35] += m * (dx * dx + dy * dy);
            }
            var stiffness = new double[36];
            stiffness[0] = stiffness[7] = 3 * ei / (h * h * h);
            stiffness[14] = Structure.AxialStiffness / h;
            stiffness[21] = stiffness[28] = ei / h;
            stiffness[35] = 0.8 * ei / h;
            using (var m = new StreamWriter(mFile))
            {
                Sif.Card(m, "GNODE", new double[] { node, 1, 6, 123456 });
                Sif.DataCard(m, "AMDMASS", new double[] { 11, 1, 1, 1 }, new double[] { 6006 }.Concat(mass).ToArray());
                Sif.DataCard(m, "AMDSTIFF", new double[] { 11, 1, 1, 1 }, new double[] { 6006 }.Concat(stiffness).ToArray());
                foreach (int lc in loads.Cases.Keys)
                    Sif.DataCard(m, "AMDLOAD", new double[] { 11, 1, 1, lc }, new double[] { 1, 6 }.Concat(loads.Resultant(lc, structure, p)).ToArray());
            }
            lis.Add(string.Format("SUPERELEMENT NODE {0}  MASS {1} kg  LOAD CASES {2}  RESULTS {3}", node, Wajac.Num(mass[0]), loads.Cases.Count, mFile));
        }

        /// <summary>Bending frequencies of the cantilever with its masses lumped at the nodes (Dunkerley sum for the
        /// first, the next ones at the ratios of a uniform cantilever).</summary>
        private static void Eigenvalues(Structure structure, int count, string sinFile, List<string> lis)
        {
            double flexibility = structure.Nodes.Keys.Sum(n => structure.MassOf(n) * Math.Pow(structure.Height(n), 3) / (3 * Structure.BendingStiffness));
            if (flexibility <= 0)
            {
                lis.Add("*** ERROR: the model has no mass (BNMASS) for an eigenvalue analysis");
                return;
            }
            double first = 1 / (2 * Math.PI * Math.Sqrt(flexibility));
            double[] ratios = { 1, 6.267, 17.55, 34.39, 56.85 };
            using (var sin = new StreamWriter(sinFile))
            {
                for (int i = 0; i < Math.Max(1, count); i++)
                {
                    double f = first * (i < ratios.Length ? ratios[i] : ratios[4] * Math.Pow((2 * i + 1) / 9.0, 2));
                    Sif.Card(sin, "RVEIGVAL", new double[] { 4, i + 1, Math.Pow(2 * Math.PI * f, 2), f });
                    lis.Add(string.Format("EIGENVALUE {0}  FREQUENCY {1} Hz", i + 1, f.ToString("0.0000", CultureInfo.InvariantCulture)));
                }
                Sif.Card(sin, "IEND", new double[] { 0, 0, 0, 0 });
            }
        }
    }

    internal static class Soil
    {
        /// <summary>gensod.inp: LAYER top bottom modulus [m, m, N/m2] lines. soil.10: per layer its spring [N/m].</summary>
        public static int Gensod()
        {
            var springs = new List<string>();
            double total = 0;
            foreach (string line in File.ReadAllLines("gensod.inp"))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 4 || parts[0].ToUpperInvariant() != "LAYER") continue;
                double top = Parse(parts[1]), bottom = Parse(parts[2]), modulus = Parse(parts[3]);
                double spring = modulus * Math.Abs(bottom - top);
                total += spring;
                springs.Add(string.Format(CultureInfo.InvariantCulture, "SPRING {0,12:0.000} {1,12:0.000} {2,16:0.00000000E+00}", top, bottom, spring));
            }
            if (springs.Count == 0) throw new InvalidDataException("gensod.inp holds no LAYER line");
            springs.Insert(0, "GENSOD (stand-in) soil springs: top bottom spring [N/m]");
            springs.Add(string.Format(CultureInfo.InvariantCulture, "TOTAL {0:0.00000000E+00}", total));
            File.WriteAllLines("soil.10", springs);
            return 0;
        }

        /// <summary>Pile head displacement of each of the NUMVEC load vectors: the pile head load of the M21 file over
        /// the soil spring of soil.10.</summary>
        public static int Splice()
        {
            int vectors = int.Parse(File.ReadAllLines("splice.inp").First(l => l.Contains("NUMVEC")).Remove(11).Trim(), CultureInfo.InvariantCulture);
            double spring = Parse(File.ReadAllLines("soil.10").Last(l => l.StartsWith("TOTAL")).Substring(6));
            string mFile = Directory.GetFiles(".", "*M21.SIF").Single();
            string prefix = Path.GetFileName(mFile).Substring(0, Path.GetFileName(mFile).Length - "M21.SIF".Length);
            var loads = Sif.Read(mFile).Where(c => c.Ident == "AMDLOAD").Take(vectors).ToList();
            using (var u = new StreamWriter(prefix + "U21.SIF"))
            {
                foreach (var load in loads)
                    Sif.Card(u, "RVNODDIS", new[] { 10, load.Data[3], 21, load.Data[3], load.Data[6] / spring, load.Data[7] / spring, load.Data[8] / spring, 0, 0, 0 });
            }
            File.WriteAllLines("SPLICE.LIS", new[] { "SPLICE (stand-in)", string.Format("LOAD VECTORS {0} OF {1}  SOIL SPRING {2}", loads.Count, vectors, spring.ToString("0.000E+00", CultureInfo.InvariantCulture)) });
            return 0;
        }

        internal static double Parse(string text)
        {
            return double.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }
    }

    internal static class Framework
    {
        private const double Steel = 2.1e11; // E [N/m2]

        public static int Run(string[] args)
        {
            string command = args.Where(a => a.StartsWith("/command=")).Select(a => a.Substring(9)).FirstOrDefault();
            bool old = args.Contains("/status=old");
            if (old)
            {
                File.AppendAllLines("Framework.mlg", new[] { "FRAMEWORK (stand-in) reopened " + File.ReadAllLines("FRAMEWORK.MOD").First() });
                return 0;
            }
            var journal = new Input(command);
            string sinFile = journal.Text("FILE", 1), results = journal.Text("RESULTS");
            double start = journal.Number("TIMESERIES", 1), end = journal.Number("TIMESERIES", 3);
            double logA = journal.Number("SNCURVE", 2), m = journal.Number("SNCURVE", 4);

            var cards = Sif.Read(sinFile);
            var nodes = cards.Where(c => c.Ident == "GCOORD").ToDictionary(c => (int)c.Data[0], c => c.Data[3]);
            double baseZ = nodes.Count > 0 ? nodes.Values.Min() : 0;
            // Bending stress [MPa] per hot spot (two directions) and result case: from the displacements of a Sestra
            // result (node by node), or from the beam end forces of a converted result file (element by element).
            var series = new SortedDictionary<int, List<double[]>>();
            foreach (var card in cards.Where(c => c.Ident == "RVNODDIS" && c.Data[3] >= start && c.Data[3] <= end))
            {
                // sigma = 3 E r u / h^2 for a tube of outer radius r = 0.5 m bent as a cantilever.
                double h = Math.Max(1.0, nodes[(int)card.Data[2]] - baseZ), factor = 3 * Steel * 0.5 / (h * h) / 1e6;
                Add(series, (int)card.Data[2], new[] { factor * card.Data[4], factor * card.Data[5] });
            }
            var pipe = cards.FirstOrDefault(c => c.Ident == "GPIPE");
            foreach (var card in cards.Where(c => c.Ident == "RVFORCES"))
            {
                // sigma = N / A + M / W at the element's first end, for its pipe section (or a 1 m tube of 20 mm wall).
                double outer = pipe != null ? pipe.Data[2] : 1.0, inner = pipe != null ? pipe.Data[1] : 0.96;
                double area = Math.PI / 4 * (outer * outer - inner * inner), modulus = Math.PI / 32 * (Math.Pow(outer, 4) - Math.Pow(inner, 4)) / outer;
                double normal = card.Data[5] / area;
                Add(series, (int)card.Data[2], new[] { (normal + card.Data[9] / modulus) / 1e6, (normal + card.Data[10] / modulus) / 1e6 });
            }
            double duration = Math.Max(end - start, 1e-9);
            var log = new List<string> { "FRAMEWORK (stand-in) " + sinFile + " -> " + results + ".SIN", "FATIGUE " + Wajac.Num(start) + " - " + Wajac.Num(end) + " s  SN LOG-A " + logA + " M " + m };
            using (var f = new StreamWriter(results + ".SIN"))
            {
                Sif.Card(f, "IDENT", new double[] { 1, 1, 3 });
                foreach (var node in series)
                {
                    var damage = new double[2];
                    for (int direction = 0; direction < 2; direction++)
                    {
                        var stress = node.Value.Select(sigma => sigma[direction]).ToList();
                        damage[direction] = Rainflow(stress).Sum(range => range.Item2 * Math.Pow(range.Item1, m) / Math.Pow(10, logA)) / duration;
                    }
                    var rec = new List<double> { 0, 1, node.Key, 0, 0, 0, 0, 1, 0, 1, 1, 0, 2, 1, damage[0], 0, 2, damage[1], 0 };
                    rec[0] = rec.Count;
                    Sif.Card(f, "RVFATDAM", rec);
                    string name = (pipe != null || cards.Any(c => c.Ident == "RVFORCES") ? "BEAM-" : "NODE-") + node.Key, joint = "JOINT-" + node.Key;
                    Sif.Card(f, "TDFATDAM", new double[] { 4, node.Key, 100 + name.Length, 100 + joint.Length }, name, joint);
                    log.Add(string.Format(CultureInfo.InvariantCulture, "{0} DAMAGE PER SECOND {1:0.000E+00} {2:0.000E+00}", name, damage[0], damage[1]));
                }
                Sif.Card(f, "IEND", new double[] { 0, 0, 0, 0 });
            }
            File.WriteAllLines("FRAMEWORK.MOD", new[] { results + " " + sinFile });
            File.WriteAllLines("Framework.mlg", log);
            return 0;
        }

        private static void Add(SortedDictionary<int, List<double[]>> series, int key, double[] stress)
        {
            List<double[]> list;
            if (!series.TryGetValue(key, out list)) series[key] = list = new List<double[]>();
            list.Add(stress);
        }

        /// <summary>Rainflow count (three-point method) of the turning points: (range, cycles), half cycles for the
        /// residue.</summary>
        internal static List<Tuple<double, double>> Rainflow(List<double> series)
        {
            var turning = new List<double>();
            foreach (double value in series)
            {
                if (turning.Count >= 2 && (turning[turning.Count - 1] - turning[turning.Count - 2]) * (value - turning[turning.Count - 1]) >= 0)
                    turning[turning.Count - 1] = value;
                else if (turning.Count == 0 || value != turning[turning.Count - 1])
                    turning.Add(value);
            }
            var cycles = new List<Tuple<double, double>>();
            var stack = new List<double>();
            foreach (double point in turning)
            {
                stack.Add(point);
                while (stack.Count >= 3)
                {
                    double x = Math.Abs(stack[stack.Count - 1] - stack[stack.Count - 2]), y = Math.Abs(stack[stack.Count - 2] - stack[stack.Count - 3]);
                    if (x < y) break;
                    if (stack.Count == 3)
                    {
                        cycles.Add(Tuple.Create(y, 0.5));
                        stack.RemoveAt(0);
                    }
                    else
                    {
                        cycles.Add(Tuple.Create(y, 1.0));
                        stack.RemoveRange(stack.Count - 3, 2);
                    }
                }
            }
            for (int i = 1; i < stack.Count; i++)
                cycles.Add(Tuple.Create(Math.Abs(stack[i] - stack[i - 1]), 0.5));
            return cycles;
        }
    }

    internal static class Xtract
    {
        public static int Run(string[] args)
        {
            string archive = string.Join(" ", args).Trim();
            var counts = Sif.Read(archive).GroupBy(c => c.Ident).Select(g => g.Key.PadRight(8) + g.Count().ToString(CultureInfo.InvariantCulture).PadLeft(8));
            File.WriteAllLines(Path.GetFileNameWithoutExtension(archive) + ".XTR", new[] { "XTRACT (stand-in) " + archive }.Concat(counts));
            return 0;
        }
    }
}
