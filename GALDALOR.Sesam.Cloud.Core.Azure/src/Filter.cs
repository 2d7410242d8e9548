/*
 * Keeps the strings of a list that match at least one of a set of regular expressions, in the
 * list's order. With a null or empty set of expressions, every item is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    public static class Filter
    {
        public static IEnumerable<string> FilterList(IEnumerable<string> filterExpressions, IEnumerable<string> list)
        {
            List<string> filtered = new List<string>();
            var regularexpressions = new List<Regex>(); 
            // All patterns are compiled before any item is tested, so an invalid pattern throws
            // here before anything is filtered.
            if (filterExpressions != null && filterExpressions.Count() > 0)
            {
                foreach (var expression in filterExpressions)
                {
                    Regex filter = new Regex(expression, RegexOptions.Compiled);
                    regularexpressions.Add(filter);                  
                }

                foreach (var itemInList in list)
                {
                    foreach (var expression in regularexpressions)
                    {
                        Regex filter = expression;
                        if (filter.IsMatch(itemInList))
                        {
                            filtered.Add(itemInList);
                            // Stop at the first matching pattern, so an item matched by several
                            // patterns is added only once.
                            break;
                        }
                    }
                }
            }
            else
            {
                filtered.AddRange(list);
            }

            return filtered;
        }
    }

    
}
