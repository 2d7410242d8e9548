/*
 * Formats each ground spring's stiffness matrix as text: a list of row strings per spring. Start
 * runs ParseXml on a new thread and raises NotifyCompleteEvent with the nested list on that
 * thread. Entries use invariant-culture scientific notation in fixed-width columns.
 */
using GALDALOR.Sesam.Commons.ElementModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace BladedProjectFile
{
    public class GetFOUNDSTIFF
    {
        public delegate void NotifyComplete(List<List<string>> elstnsList);

        public event NotifyComplete NotifyCompleteEvent;

        public void Start(SuperElement superElement)
        {
            var t1 = new Thread(() => ThreadStarter(superElement));
            t1.Start();
        }

        private void ThreadStarter(SuperElement superElement)
        {
            var returnList = ParseXml(superElement);

            if (NotifyCompleteEvent != null)
            {
                NotifyCompleteEvent(returnList);
            }
        }

        public static List<List<string>> ParseXml(SuperElement superElement)
        {
            try
            {
                var returnList = new List<List<string>>();
                // A null GroundSprings gives an empty outer list.
                if (superElement.GroundSprings == null)
                {
                    return returnList;
                }
                foreach (var groundSpring in superElement.GroundSprings)
                {
                    var iterList = new List<string>();
                    for (var i = 0; i < groundSpring.StiffnessMatrix.StiffnessMatrix.GetLength(0); i++)
                    {
                        var tempString = String.Empty;
                        for (var j = 0; j < groundSpring.StiffnessMatrix.StiffnessMatrix.GetLength(1); j++)
                        {
                            // Each entry has eight decimals and is left-padded to 15 characters,
                            // then followed by a space. For example, 1500000 gives "
                            // 1.50000000E+06 " and -1500000 fills all 15 characters.
                            tempString += string.Format(CultureInfo.InvariantCulture, "{0:0.00000000E+00}", groundSpring.StiffnessMatrix.StiffnessMatrix[i, j]).PadLeft(15);
                            tempString += " ";
                        }
                        iterList.Add(tempString);
                    }
                    returnList.Add(iterList);
                }
                return returnList;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                // On an exception, the result holds one empty inner list, unlike the empty outer
                // list returned for missing ground springs.
                return new List<List<string>>() { new List<string>() };
            }
        }
    }
}
