/*
 * Builds and grows the nested result tree of beams, joints, positions, hotspots and damage entries
 * that is serialized as XML. AddJoint is the entry point used for each hotspot: it walks the tree
 * by element name, joint name, position number and hotspot number, then either merges into the
 * first match or creates the missing level. Fresh branches come from the New* factories, and
 * arrays grow through the AddNew*AtTheEnd helpers. All growth goes through Array.Resize, which
 * allocates a longer array and copies the old references, so each append costs a copy and leaves a
 * null slot for the caller to fill. AddMessageToDamageXml appends text messages to the same root.
 */
using System;

namespace SesamWindDamageResults
{
    public static class AddResultsToSchema
    {
        /// <summary>
        /// Grows beam.Joint by one. A null array becomes a one-element array holding an empty
        /// joint; otherwise the new last slot is null after the resize. Either way the caller must
        /// overwrite the last element, as AddJoint does right after calling this.
        /// </summary>
        public static void AddNewJointAtTheEnd(SesamWindDamageResultsBeam beam)
        {
            if (beam.Joint == null)
            { beam.Joint = new[] { new SesamWindDamageResultsBeamJoint() }; }
            else
            {
                var joint = beam.Joint;
                // Array.Resize replaces the local with a new, longer array, so assigning it back
                // on the next line is what gives the beam the extra slot.
                Array.Resize(ref joint, beam.Joint.Length + 1);
                beam.Joint = joint;
            }
        }

        /// <summary>
        /// Creates a complete one-branch beam: one joint with one position that holds the given
        /// hotspot array as passed, without copying it.
        /// </summary>
        public static SesamWindDamageResultsBeam NewBeam(string elementName, string jointName, int positionNr, string sideDescription,
                                                   SesamWindDamageResultsBeamJointPositionHotspot[] hotspot)
        {
            return new SesamWindDamageResultsBeam
                {
                    ElementName = elementName,
                    Joint = new[]
                        {
                            new SesamWindDamageResultsBeamJoint()
                                {
                                    JointName = jointName,
                                    Position = new[]
                                        {
                                            new SesamWindDamageResultsBeamJointPosition()
                                                {
                                                    PositionNr = positionNr,
                                                    SideDescription = sideDescription,
                                                    Hotspot = hotspot
                                                }
                                        }
                                }
                        }
                };
        }

        /// <summary>
        /// Same growth rule as AddNewJointAtTheEnd, for the root's Beam array: a null array becomes
        /// a single empty beam, otherwise a trailing null slot is added. The assignment back goes
        /// through the Beam setter, which raises PropertyChanged.
        /// </summary>
        public static void AddNewBeamAtTheEnd(SesamWindDamageResults results)
        {
            if (results.Beam == null)
            { results.Beam = new[] { new SesamWindDamageResultsBeam() }; }
            else
            {
                var beam = results.Beam;
                Array.Resize(ref beam, results.Beam.Length + 1);
                results.Beam = beam;
            }
        }

        /// <summary>
        /// Returns a one-element array so the result fits a Position property directly; callers
        /// that need a single position take element [0].
        /// </summary>
        public static SesamWindDamageResultsBeamJointPosition[] NewPosition(int positionNumber,
                                                  string sideDescription,
                                                  SesamWindDamageResultsBeamJointPositionHotspot[] hotspot)
        {
            return new[] {new SesamWindDamageResultsBeamJointPosition()
                              {
                                  PositionNr = positionNumber,
                                  SideDescription = sideDescription,
                                  Hotspot = hotspot
                                           }
            };
            
        }

        /// <summary>
        /// Wraps one hotspot with exactly one damage entry in a one-element array. DamageSum and
        /// Damage come from separate arguments, so a caller starting a new hotspot passes the same
        /// value for both, as UpdateResultsForAllHotSpotsOfJoint does. LoadCaseName is not set here
        /// and must be filled in afterwards.
        /// </summary>
        public static SesamWindDamageResultsBeamJointPositionHotspot[] NewHotspot(int hotspotNumber, double damageSum, double waveDirection, double windDirection,
                                                                                  double waveHeight, double windSpeed, double wavePeriod,
                                                                                  double damage)
        {
            
            return new[]
                       {
                           new SesamWindDamageResultsBeamJointPositionHotspot()
                               {
                                   HotSpot = hotspotNumber,
                                   DamageSum = damageSum,
                                   DamageData = new[] {
                                       new SesamWindDamageResultsBeamJointPositionHotspotDamageData()
                                           {
                                               WaveDirection = waveDirection,
                                               WindDirection = windDirection,
                                               WaveHeight = waveHeight,
                                               WindSpeed = windSpeed,
                                               WavePeriod = wavePeriod,
                                               Damage = damage
                                           }}
                               }
                       };

            
        }

        /// <summary>
        /// Merges one hotspot result into the tree. The search runs level by level (element name,
        /// then joint name, then position number, then hotspot number), and only the first match at
        /// each level is used. On a hotspot match only hotspot.DamageData[0] is appended and
        /// DamageSum is added, so the incoming hotspot must carry at least one damage entry.
        /// Example: an existing hotspot 3 with DamageSum 0.10 and one entry, merged with hotspot 3
        /// carrying 0.05, ends with two entries and DamageSum 0.15. Joint, Position and Hotspot of
        /// a matching branch must be non-null, since they are enumerated without a check.
        /// </summary>
        public static void AddJoint(SesamWindDamageResults internalResultsXml, string elementName, string jointName, int positionNr, string sideDescription,
                                    SesamWindDamageResultsBeamJointPositionHotspot hotspot)
        {
            // Set only when a beam with the same element name was found; otherwise a new beam is
            // appended at the end.
            bool elementNameAlreadyExist = false;
           
            if (internalResultsXml.Beam != null)
            {    
                foreach (var beam in internalResultsXml.Beam)
                {
                    if (beam.ElementName == elementName)
                    {
                        bool jointNameAlreadyExist = false;
                        foreach (var joint in beam.Joint)
                        {
                            if (joint.JointName == jointName)
                            {
                                // joint exist
                                // does position exist? if yes just add damage value, if no create new position
                                bool jointPositionNrAlreadyInUse = false;
                                foreach (var position in joint.Position)
                                {
                                    // joint position exist
                                    if (position.PositionNr == positionNr)
                                    {
                                        bool hotspotAlreadyInUserOfTheActualJoint = false;
                                        foreach (var hotspotFromPosition in position.Hotspot)
                                        { 
                                            if (hotspotFromPosition.HotSpot == hotspot.HotSpot) 
                                            {
                                                var hotspotData = hotspotFromPosition.DamageData;
                                                // Array.Resize allocates a new array, so it must be
                                                // assigned back to DamageData before the new last
                                                // slot is written through the property.
                                                Array.Resize(ref hotspotData, hotspotFromPosition.DamageData.Length + 1);
                                                hotspotFromPosition.DamageData = hotspotData;
                                                hotspotFromPosition.DamageData[hotspotFromPosition.DamageData.Length - 1] = hotspot.DamageData[0];
                                                hotspotFromPosition.DamageSum += hotspot.DamageSum;
                                                hotspotAlreadyInUserOfTheActualJoint = true;
                                                break;}
                                        }

                                        // The position exists but not this hotspot number, so the
                                        // incoming hotspot object itself is appended; later merges
                                        // into it change that same object.
                                        if (!hotspotAlreadyInUserOfTheActualJoint)
                                        {
                                            var hotspots = position.Hotspot;
                                            Array.Resize(ref hotspots, hotspots.Length + 1);
                                            position.Hotspot = hotspots;
                                            position.Hotspot[position.Hotspot.Length - 1] = hotspot;
                                        }
                                        // Marks the position as handled; the break leaves the
                                        // position loop after the first matching position number.
                                        jointPositionNrAlreadyInUse = true;
                                        break;
                                    }
                                }

                                // No position with this number exists on the joint. A new position
                                // is appended, holding a new hotspot object that shares the
                                // incoming DamageData array reference.
                                if (!jointPositionNrAlreadyInUse)
                                {
                                    var positions = joint.Position;
                                    Array.Resize(ref positions, positions.Length + 1);
                                    joint.Position = positions;
                                    joint.Position[joint.Position.Length - 1] = new SesamWindDamageResultsBeamJointPosition()
                                        {
                                            PositionNr = positionNr,
                                            SideDescription = sideDescription,
                                            Hotspot = new[]
                                                {
                                                    new SesamWindDamageResultsBeamJointPositionHotspot
                                                        {
                                                            HotSpot = hotspot.HotSpot,
                                                            DamageData = hotspot.DamageData,
                                                            DamageSum = hotspot.DamageSum
                                                        }}
                                        };
                                }
                                
                                // Only the first joint with this name is considered; the break
                                // stops the joint loop.
                                jointNameAlreadyExist = true;
                                break;
                                
                            }
                        }

                        // No joint with this name exists on the matched beam. A joint is appended
                        // and filled with a freshly built position and hotspot, and LoadCaseName
                        // is copied on the following line because NewHotspot does not set it.
                        if (!jointNameAlreadyExist)
                        {
                            // NEW JOINT
                            AddNewJointAtTheEnd(beam);
                            beam.Joint[beam.Joint.Length - 1] = new SesamWindDamageResultsBeamJoint()
                                                                    {
                                                                        JointName = jointName,
                                                                        Position = NewPosition(positionNr, sideDescription, NewHotspot(hotspot.HotSpot, hotspot.DamageSum,hotspot.DamageData[0].WaveDirection, hotspot.DamageData[0].WindDirection, hotspot.DamageData[0].WaveHeight, hotspot.DamageData[0].WindSpeed,hotspot.DamageData[0].WavePeriod, hotspot.DamageSum))
                                                                    };
                            beam.Joint[beam.Joint.Length - 1].Position[0].Hotspot[0].DamageData[0].LoadCaseName = hotspot.DamageData[0].LoadCaseName;
                        }

                        // Only the first beam with this element name is updated; the break stops
                        // searching further beams.
                        elementNameAlreadyExist = true;
                        
                        break;
                    }
                }

                
            }
           
            // Also reached when the tree has no Beam array yet, in which case AddNewBeamAtTheEnd
            // creates it. The new beam gets a wrapper hotspot that shares the incoming DamageData
            // array.
            if (!elementNameAlreadyExist)
            {
                // NEW BEAM AND NEW JOINT
                AddNewBeamAtTheEnd(internalResultsXml);
                internalResultsXml.Beam[internalResultsXml.Beam.Length - 1] = NewBeam(elementName, jointName, positionNr, sideDescription,
                                                                                          new []{new SesamWindDamageResultsBeamJointPositionHotspot{
                                                                                              HotSpot = hotspot.HotSpot,
                                                                                              DamageData = hotspot.DamageData,
                                                                                              DamageSum = hotspot.DamageSum
                                                                                          }});
            }
            
        }

        /// <summary>
        /// Appends a message of the given kind to the result tree; a null tree is created first.
        /// </summary>
        public static void AddMessageToDamageXml(ref SesamWindDamageResults damageXml, string kind, string text)
        {
            if (damageXml == null)
            { damageXml = new SesamWindDamageResults(); }
            // A null Messages array is treated as empty, so the first message yields a one-element
            // array.
            var messages = damageXml.Messages ?? new SesamWindDamageResultsMessages[0];
            Array.Resize(ref messages, messages.Length + 1);
            messages[messages.Length - 1] = new SesamWindDamageResultsMessages { Kind = kind, Text = text };
            // Assigning through the Messages setter raises PropertyChanged once per appended
            // message.
            damageXml.Messages = messages;
        }
    }
}
