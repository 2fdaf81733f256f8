/*
 * Converts a raw component rating into a class-plus-value index, and combines a car's
 * per-component indices into one overall index. It also has a self-check routine that throws on
 * the first mismatch. Three static tables, built once in the static constructor, drive every
 * calculation: rating thresholds per class, the component types each class counts, and a weight
 * per type. The single-rating overload picks a band by threshold. The car overload takes the
 * highest fitted class, then averages that class's counted types by weight, filling absent types
 * with the lowest band at value 1.
 */
using System;
using System.Collections.Generic;

namespace MicroF1.GameData
{

    public static class CPICalc
    {
        /// <summary>
        /// Maps each threshold to a class, kept sorted by key so that index 0 is the lowest band
        /// and the last index is the highest; GetCPI scans it by index from the top down.
        /// </summary>
        private static SortedList<byte, CPIClass> c_CPIClassBands;
        /// <summary>
        /// Component types that count toward a car's value for each class: A counts nine, B six,
        /// and C and F the same three. Every band class has an entry, so lookups by a band class
        /// find a set.
        /// </summary>
        private static System.Collections.Generic.Dictionary<CPIClass, System.Collections.Generic.HashSet<ComponentType>> c_carClassComponentMask;
        
        /// <summary>
        /// Share of each type in the weighted average; only the weights of the chosen mask are
        /// summed, so C or F totals 54+12+12 = 78 with the engine at 54/78, about 69 percent, B
        /// totals 90 and A totals 98.
        /// </summary>
        private static System.Collections.Generic.Dictionary<ComponentType, float> c_carComponentWeight;

        static CPICalc()
        {
            c_CPIClassBands = new SortedList<byte, CPIClass>();
            c_CPIClassBands.Add(0, CPIClass.F);
            c_CPIClassBands.Add(10, CPIClass.C);
            c_CPIClassBands.Add(20, CPIClass.B);
            c_CPIClassBands.Add(30, CPIClass.A);

            c_carClassComponentMask = new Dictionary<CPIClass, HashSet<ComponentType>>();
            c_carClassComponentMask.Add(CPIClass.A, new HashSet<ComponentType>() { ComponentType.EngineFront, ComponentType.WingFront, ComponentType.WingRear, ComponentType.Electronics, ComponentType.Gearbox, ComponentType.Brakes, ComponentType.SuspensionRear, ComponentType.SuspensionFront,ComponentType.Tyres });
            c_carClassComponentMask.Add(CPIClass.B, new HashSet<ComponentType>() { ComponentType.EngineFront, ComponentType.WingFront, ComponentType.WingRear, ComponentType.Electronics, ComponentType.Gearbox, ComponentType.Brakes });
            c_carClassComponentMask.Add(CPIClass.C, new HashSet<ComponentType>() { ComponentType.EngineFront, ComponentType.WingFront, ComponentType.WingRear });
            c_carClassComponentMask.Add(CPIClass.F, new HashSet<ComponentType>() { ComponentType.EngineFront, ComponentType.WingFront, ComponentType.WingRear });

            c_carComponentWeight = new Dictionary<ComponentType, float>();

            c_carComponentWeight.Add(ComponentType.EngineFront, 54);
            c_carComponentWeight.Add(ComponentType.WingFront, 12);
            c_carComponentWeight.Add(ComponentType.WingRear, 12);
            c_carComponentWeight.Add(ComponentType.Electronics, 2);
            c_carComponentWeight.Add(ComponentType.Gearbox, 4);
            c_carComponentWeight.Add(ComponentType.Brakes, 6);
            c_carComponentWeight.Add(ComponentType.Tyres, 4);
            c_carComponentWeight.Add(ComponentType.SuspensionRear, 2);
            c_carComponentWeight.Add(ComponentType.SuspensionFront, 2);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a class with no mask entry; all
        /// four band classes have one.
        /// </summary>
        public static bool ClassMaskContains(CPIClass cpiClass ,  ComponentType type)
        {
            return c_carClassComponentMask[cpiClass].Contains(type);
        }

        /// <summary>
        /// Picks the highest band whose threshold is at or below the rating and sets Value to the
        /// distance past it, clamped to 1..9. For 20, band B matches with offset 0, giving B1; 59
        /// matches A at 30 with offset 29, giving A9; -10 is below every threshold, so the F1
        /// default stays.
        /// </summary>
        public static CPI GetCPI(int componentRating)
        {
            // Default for ratings under the lowest threshold; Keys[0] is the smallest key, so this
            // is the lowest band's class.
            CPI cpi = new CPI() { Class = c_CPIClassBands[c_CPIClassBands.Keys[0]], Value = 1 };
            for (int pos = c_CPIClassBands.Count - 1; pos >= 0; pos--)
            {
                if (c_CPIClassBands.Keys[pos] <= componentRating)
                {
                    cpi.Class = c_CPIClassBands.Values[pos];
                    int val = componentRating - c_CPIClassBands.Keys[pos];
                    // The clamp makes an exact threshold read as value 1 and anything 9 or more
                    // past it read as 9, so 10 and 11 both give C1 and 19 gives C9.
                    val = val > 9 ? 9 : val < 1 ? 1 : val;
                    cpi.Value = val;
                    break;
                }
            }
            return cpi;
        }

        /// <summary>
        /// Class is the highest class among all fitted components; value is the weight-averaged
        /// CPI.Rating, taken with that class, of the class mask's types, then clamped to 1..9 and
        /// rounded.
        /// </summary>
        public static CPI GetCPI(Dictionary<ComponentType, CPI> car)
        {
            // Starts at F1, so a car whose components all sit at the lowest class keeps class F.
            CPI cpi = GetCPI(0);

            foreach (ComponentType type in car.Keys)
            {
                // Compares by the enum's underlying order, so the ranking depends on how CPIClass
                // numbers its members; the tests expect C above F and A above the rest.
                if (car[type].Class > cpi.Class)
                {
                    cpi.Class = car[type].Class;
                }
            }

            List<KeyValuePair<float, float>> classValueParamWeights = new List<KeyValuePair<float, float>>(c_carClassComponentMask[cpi.Class].Count);
            float totalWeight = 0;
            // A fitted type outside the mask can still raise the class but adds nothing here: a
            // C-class brake unit lifts an F car to C, yet brakes are not in the C mask. A class-A
            // gearbox on an engine-and-wings car switches to the A mask, where five unfitted types
            // enter as defaults against a total of 98.
            foreach (ComponentType type in c_carClassComponentMask[cpi.Class])
            {
                totalWeight += c_carComponentWeight[type];
                CPI pendingCPI;
                // Unfitted types count at the lowest band with value 1 rather than being skipped,
                // so they pull the average down by their weight; the missing-rear-wing test relies
                // on this.
                if (!car.TryGetValue(type, out pendingCPI))
                {
                    pendingCPI = new CPI() { Value = 1, Class = c_CPIClassBands.Values[0] };
                }
                // Stores the raw weight beside the rating; it is divided by totalWeight only after
                // the loop, once the total is complete.
                classValueParamWeights.Add(new KeyValuePair<float, float>(c_carComponentWeight[type], pendingCPI.Rating(cpi.Class)));
            }

            if (classValueParamWeights.Count > 0)
            {
                float outcome = 0;
                for (int pos = 0; pos < classValueParamWeights.Count; pos++)
                {
                    // Each term is weight / total × rating, so the shares sum to 1 and outcome is
                    // a weighted mean of the ratings.
                    outcome += (classValueParamWeights[pos].Key / totalWeight) * classValueParamWeights[pos].Value;
                }
                // Clamped before rounding; Math.Round on the double rounds halves to the even
                // integer, so 2.5 gives 2 and 3.5 gives 4.
                cpi.Value = (int)System.Math.Round(outcome < 1 ? 1 : outcome > 9 ? 9 : outcome);
            }
            return cpi;
        }        
    }

    /// <summary>
    /// Unit test case.
    /// </summary>
    public class CPICalcUnitTest
    {
        public CPICalcUnitTest()
        {
        }

        /// <summary>
        /// Runs the single-rating cases, then the whole-car cases, throwing an Exception that names
        /// the first failing case; reaching the end returns true.
        /// </summary>
        public static bool Run()
        {
            // Below every threshold: must keep the F1 default.
            CPI cpi = CPICalc.GetCPI(-10);
            if (cpi.Class != CPIClass.F || cpi.Value != 1 || cpi.Rating() != 1)
            {
                throw new System.Exception("component rating -10 test failed");
            }

            cpi = CPICalc.GetCPI(0);
            if (cpi.Class != CPIClass.F || cpi.Value != 1 || cpi.Rating() != 1)
            {
                throw new System.Exception("component rating 0 test failed");
            }

            cpi = CPICalc.GetCPI(39);
            if (cpi.Class != CPIClass.A || cpi.Value != 9 || cpi.Rating() != 39)
            {
                throw new System.Exception("component rating " + 39 + " test failed");
            }

            // Past the top band: offset 29 must clamp to 9.
            cpi = CPICalc.GetCPI(59);
            if (cpi.Class != CPIClass.A || cpi.Value != 9 || cpi.Rating() != 39)
            {
                throw new System.Exception("component rating " + 59 + " test failed");
            }

            // Exact threshold: offset 0 must clamp up to 1.
            cpi = CPICalc.GetCPI(20);
            if (cpi.Class != CPIClass.B || cpi.Value != 1 || cpi.Rating() != 21)
            {
                throw new System.Exception("component rating " + 20 + " test failed");
            }

            // Empty car: all three F-mask types fall back to defaults.
            cpi = CPICalc.GetCPI(new System.Collections.Generic.Dictionary<ComponentType, CPI>());
            if (cpi.Class != CPIClass.F || cpi.Value != 1 || cpi.Rating() != 1)
            {
                throw new System.Exception("null components fited car test failed");
            }

            System.Collections.Generic.Dictionary<ComponentType, CPI> sampleCar = new System.Collections.Generic.Dictionary<ComponentType, CPI>();
            sampleCar.Add(ComponentType.EngineFront, CPICalc.GetCPI(0));
            sampleCar.Add(ComponentType.WingFront, CPICalc.GetCPI(0));
            sampleCar.Add(ComponentType.WingRear, CPICalc.GetCPI(0));
            cpi = CPICalc.GetCPI(sampleCar);
            if (cpi.Class != CPIClass.F || cpi.Value != 1 || cpi.Rating() != 1)
            {
                throw new System.Exception("component rating 0 fited car test failed");
            }

            // Engine F9 and front wing C1 make the car class C; the missing rear wing enters as
            // the F1 default.
            sampleCar = new System.Collections.Generic.Dictionary<ComponentType, CPI>();
            sampleCar.Add(ComponentType.EngineFront, CPICalc.GetCPI(9));
            sampleCar.Add(ComponentType.WingFront, CPICalc.GetCPI(11));
            cpi = CPICalc.GetCPI(sampleCar);
            if (cpi.Class != CPIClass.C || cpi.Value != 1 )
            {
                throw new System.Exception("9 engine and 11 front wing and null rear wing fited car test failed");
            }

            sampleCar = new System.Collections.Generic.Dictionary<ComponentType, CPI>();
            sampleCar.Add(ComponentType.EngineFront, CPICalc.GetCPI(9));
            sampleCar.Add(ComponentType.WingFront, CPICalc.GetCPI(11));
            sampleCar.Add(ComponentType.WingRear, CPICalc.GetCPI(5));
            cpi = CPICalc.GetCPI(sampleCar);
            if (cpi.Class != CPIClass.C || cpi.Value != 1 || cpi.Rating() != 11)
            {
                throw new System.Exception("9 engine and 11 front wing and 5 rear wing fited car test failed");
            }
            // All nine A-mask types at A9: the weighted mean must reach the top value 9.
            sampleCar = new System.Collections.Generic.Dictionary<ComponentType, CPI>();
            sampleCar.Add(ComponentType.EngineFront, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.WingFront, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.WingRear, new CPI(){Class = CPIClass.A, Value = 9});

            sampleCar.Add(ComponentType.Tyres, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.Brakes, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.SuspensionRear, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.Electronics, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.SuspensionFront, new CPI(){Class = CPIClass.A, Value = 9});
            sampleCar.Add(ComponentType.Gearbox, new CPI(){Class = CPIClass.A, Value = 9});

            cpi = CPICalc.GetCPI(sampleCar);
            if (cpi.Class != CPIClass.A || cpi.Value != 9)
            {
                throw new System.Exception("A9 components fited car test failed");
            }
            return true;
        }
    }
}
