/*
 * Builds a ResultElement for one element of a superelement and caches the lookups behind it.
 * GetElement fetches the GELMNT1 and GELREF1 cards through SIFToolLowerCase.gres73 and turns each
 * into a SuperElementResults, passing the shared recordAdministrator to both calls. It then
 * resolves the element's material and geometry references through getMaterial, getSection and
 * getBeamSection. These cache results per (superelement, reference) Pair; on a miss they call the
 * get…Data methods, which try, in turn, the card names held in the per-superelement card caches
 * until one reports records. Every dictionary is created lazily on first use and is never cleared
 * in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class ElementHandler
    {
        private ListOfContents aListOfContents;
        /// <summary>
        /// The same instance goes to every gres73 and SetSuperElementResults call here, and each
        /// SetSuperElementResults directly follows the gres73 call it belongs to.
        /// </summary>
        private AdministrateDataRecord recordAdministrator;

        /// <summary>
        /// Keyed by (superelement reference, material or geometry reference) and null until the
        /// first lookup; a null result is stored like any other, so that reference is not queried
        /// again.
        /// </summary>
        private Dictionary<Pair, SuperElementResults> Materials;
        private Dictionary<Pair, SuperElementResults> Sections;
        private Dictionary<Pair, SuperElementResults> BeamSections;

        /// <summary>
        /// Card names per superelement reference, filled by GetMaterialCards, GetSectionCards and
        /// GetBeamSectionCards; null until first use.
        /// </summary>
        private Dictionary<int, List<string>> MaterialCardsPresent;
        private Dictionary<int, List<string>> SectionCardsPresent;
        private Dictionary<int, List<string>> BeamSectionCardsPresent;
        

        /// <summary>
        /// Only stores the contents source; all caches start null and are built on demand.
        /// </summary>
        internal ElementHandler(ListOfContents aListOfContents)
        {
            this.aListOfContents = aListOfContents;
            recordAdministrator = new AdministrateDataRecord();
        }

        /// <summary>
        /// Returns the cached material card names for the superelement. The first request for a
        /// reference builds them with GetMaterialCardsPresent and stores them, so later calls with
        /// the same reference return the same list instance.
        /// </summary>
        internal List<string> GetMaterialCards(int SuperelementReference)
        {
            bool wasNotFound = false;
            List<string> list = null;
            if (MaterialCardsPresent != null)
            {
                if (MaterialCardsPresent.ContainsKey(SuperelementReference))
                {
                    MaterialCardsPresent.TryGetValue(SuperelementReference, out list);
                }
                else
                {
                    wasNotFound = true;
                }
            }
            else
            {
                MaterialCardsPresent = new Dictionary<int, List<string>>();
                wasNotFound = true;
            }
            if (wasNotFound)
            {
                list = GetMaterialCardsPresent(SuperelementReference);
                MaterialCardsPresent.Add(SuperelementReference, list);
            }
            return list;

        }

        /// <summary>
        /// Same lazy caching as GetMaterialCards, for section card names.
        /// </summary>
        internal List<string> GetSectionCards(int SuperelementReference)
        {
            bool wasNotFound = false;
            List<string> list = null;
            if (SectionCardsPresent != null)
            {
                if (SectionCardsPresent.ContainsKey(SuperelementReference))
                {
                    SectionCardsPresent.TryGetValue(SuperelementReference, out list);
                }
                else
                {
                    wasNotFound = true;
                }
            }
            else
            {
                SectionCardsPresent = new Dictionary<int, List<string>>();
                wasNotFound = true;
            }
            if (wasNotFound)
            {
                list = GetSectionCardsPresent(SuperelementReference);
                SectionCardsPresent.Add(SuperelementReference, list);
            }
            return list;

        }

        /// <summary>
        /// Same lazy caching, for beam section card names, kept in a dictionary apart from the
        /// section cache.
        /// </summary>
        internal List<string> GetBeamSectionCards(int SuperelementReference)
        {
            bool wasNotFound = false;
            List<string> list = null;
            if (BeamSectionCardsPresent != null)
            {
                if (BeamSectionCardsPresent.ContainsKey(SuperelementReference))
                {
                    BeamSectionCardsPresent.TryGetValue(SuperelementReference, out list);
                }
                else
                {
                    wasNotFound = true;
                }
            }
            else
            {
                BeamSectionCardsPresent = new Dictionary<int, List<string>>();
                wasNotFound = true;
            }
            if (wasNotFound)
            {
                list = GetBeamSectionCardsPresent(SuperelementReference);
                BeamSectionCardsPresent.Add(SuperelementReference, list);
            }
            return list;

        }

        /// <summary>
        /// GELMNT1 is read before GELREF1 because gElref1 is sized by the node count taken from
        /// GELMNT1.
        /// </summary>
        internal ResultElement GetElement(int superElementReference, int elementNumber)
        {
            int inn = 1;
            int[] il = new int[3];
            int iant = 0;
            
            // superElementReference is passed by ref, so the value left after csel73 is the one
            // used in every SetSuperElementResults call and Pair below.
            SIFToolLowerCase.csel73(ref superElementReference);
            iant = 0;
            // il[0] carries the element number into the lookup; inn is shared by both gres73 calls
            // and is not reset between them, while iant is zeroed before each.
            il[0] = elementNumber;
            SIFToolLowerCase.gres73(recordAdministrator,"GELMNT1", il, ref inn, out iant);
            gElmnt1 gelmnt1 = new gElmnt1();
            gelmnt1.SetData(SuperElementRecordReader.SetSuperElementResults(recordAdministrator, superElementReference, "GELMNT1", iant));

            iant = 0;
            il[0] = elementNumber;
            SIFToolLowerCase.gres73(recordAdministrator, "GELREF1", il, ref inn, out iant);
            gElref1 gelref1 = new gElref1(gelmnt1.NumberOfNodes);
            gelref1.SetData(SuperElementRecordReader.SetSuperElementResults(recordAdministrator, superElementReference, "GELREF1", iant));

            ResultElement element = new ResultElement();
            element.SetBasicElementData(gelmnt1);
            element.SetAdditionalElementData(gelref1);

            // Each material is resolved once per (superelement, material reference) Pair and
            // shared by every element that refers to it.
            SuperElementResults  material = getMaterial(new Pair(superElementReference, gelref1.MaterialReference));

            element.setMaterialData(material);

            // One section entry per geometry reference, in GELREF1 order; an entry is null when
            // none of the section cards matched.
            List<SuperElementResults> Sections = new List<SuperElementResults>(gelref1.GeometryReferences.Count);
            foreach (int geometryReference in gelref1.GeometryReferences)
            {
                Sections.Add(getSection(new Pair(superElementReference, geometryReference)));
            }
            element.setSectionData(Sections);   

            // Non-beam elements get an empty list rather than null, so setBeamSectionData always
            // receives a list.
            List<SuperElementResults> BeamSections = new List<SuperElementResults>(gelref1.GeometryReferences.Count);
            if (SIFElementTypeInfo.IsABeam(gelmnt1.ElementTypeNumber))
            {
                foreach (int geometryReference in gelref1.GeometryReferences)
                {
                    BeamSections.Add(getBeamSection(new Pair(superElementReference, geometryReference)));
                }
            }
            element.setBeamSectionData(BeamSections);

            return element;
        }
        /// <summary>
        /// csel73 is called on a local copy of the reference; the card names then come from
        /// aListOfContents.GetContents applied to SIFInfo.MaterialCards, and GetMaterialCards
        /// caches the result.
        /// </summary>
        private List<string> GetMaterialCardsPresent(int SuperelementReference)
        {
            SIFToolLowerCase.csel73(ref SuperelementReference);
            List<string> tmpMaterialCards = SIFInfo.MaterialCards;
            return aListOfContents.GetContents(tmpMaterialCards);
        }

        private List<string> GetSectionCardsPresent(int SuperelementReference)
        {
            SIFToolLowerCase.csel73(ref SuperelementReference);
            List<string> tmpSectionCards = SIFInfo.SectionCards;
            return aListOfContents.GetContents(tmpSectionCards);
        }

        private List<string> GetBeamSectionCardsPresent(int SuperelementReference)
        {
            SIFToolLowerCase.csel73(ref SuperelementReference);
            List<string> tmpSectionCards = SIFInfo.BeamSectionCards;
            return aListOfContents.GetContents(tmpSectionCards);
        }
        //Stored Data
        private SuperElementResults getMaterial(Pair p)
        {
            // On the first call the dictionary is created. A miss loads the data through
            // getMaterialData and stores it, and a hit returns the stored value, even a stored
            // null.
            SuperElementResults tmpMaterial = null;

            bool wasNotFound = false;
            if (Materials != null)
            {
                if (Materials.ContainsKey(p))
                {
                    Materials.TryGetValue(p, out tmpMaterial);
                }
                else
                {
                    wasNotFound = true;
                }
            }
            else
            {
                Materials = new Dictionary<Pair, SuperElementResults>();
                wasNotFound = true;

            }
            if (wasNotFound)
            {
                tmpMaterial = getMaterialData(p);
                Materials.Add(p, tmpMaterial);

            }
            return tmpMaterial;
        }
        //Stored Data
        private SuperElementResults getSection(Pair p)
        {
            // Same lookup pattern as getMaterial, backed by the Sections dictionary and
            // getSectionsData.
            SuperElementResults tmpSection = null;

            bool wasNotFound = false;
            if (Sections != null)
            {
                if (Sections.ContainsKey(p))
                {
                    Sections.TryGetValue(p, out tmpSection);
                }
                else
                {
                    wasNotFound = true;
                }
            }
            else
            {
                Sections = new Dictionary<Pair, SuperElementResults>();
                wasNotFound = true;

            }
            if (wasNotFound)
            {
                tmpSection = getSectionsData(p);
                Sections.Add(p, tmpSection);

            }
            return tmpSection;
        }

        private SuperElementResults getBeamSection(Pair p)
        {
            // Same lookup pattern, backed by BeamSections and getBeamSectionsData, so one geometry
            // reference can have a section entry and a beam section entry cached separately.
            SuperElementResults tmpSection = null;

            bool wasNotFound = false;
            if (BeamSections != null)
            {
                if (BeamSections.ContainsKey(p))
                {
                    BeamSections.TryGetValue(p, out tmpSection);
                }
                else
                {
                    wasNotFound = true;
                }
            }
            else
            {
                BeamSections = new Dictionary<Pair, SuperElementResults>();
                wasNotFound = true;

            }
            if (wasNotFound)
            {
                tmpSection = getBeamSectionsData(p);
                BeamSections.Add(p, tmpSection);

            }
            return tmpSection;
        }

        private SuperElementResults getMaterialData(Pair p)
        {
            // Card names are fetched first; on a cache miss that path also calls csel73, so the
            // call below repeats it right before the gres73 loop.
            List<string> materialCards = GetMaterialCards(p.First);

            int tmpSERef = p.First;
            SIFToolLowerCase.csel73(ref tmpSERef);
            int inn = 1;
            int[] il = new int[3];
            int iant = 0;
            // il[0] holds the material reference p.Second for each card lookup.
            il[0] = p.Second;

            SuperElementResults results = null;
            // Cards are tried in list order and the first with iant > 0 wins. With cards A and B,
            // if A gives 0 and B gives 3, the results come from B with 3. If none match, null is
            // returned and the caller caches it.
            foreach (string materialCard in materialCards)
            {
                SIFToolLowerCase.gres73(recordAdministrator,materialCard, il, ref inn, out iant);
                // An iant of zero or less makes the loop move on to the next card.
                if (iant > 0)
                {
                    results = SuperElementRecordReader.SetSuperElementResults(recordAdministrator, p.First, materialCard, iant);
                    break;
                }
            }

            return results;
        }

        private SuperElementResults getSectionsData(Pair p)
        {
            // Same first-match search as getMaterialData, over the section card names for p.First,
            // with p.Second as the geometry reference.
            List<string> sectionCards = GetSectionCards(p.First);
            int tmpSERef = p.First;
            SIFToolLowerCase.csel73(ref tmpSERef);
            int inn = 1;
            int[] il = new int[3];
            int iant = 0;
            il[0] = p.Second;

            SuperElementResults results = null;

            foreach (string sectionCard in sectionCards)
            {
                SIFToolLowerCase.gres73(recordAdministrator, sectionCard, il, ref inn, out iant);
                if (iant > 0)
                {
                    results = SuperElementRecordReader.SetSuperElementResults(recordAdministrator, p.First, sectionCard, iant);
                    break;
                }
            }

            return results;
        }

        private SuperElementResults getBeamSectionsData(Pair p)
        {
            // Same first-match search, over the beam section card names; returns null when no card
            // reports records.
            List<string> sectionCards = GetBeamSectionCards(p.First);
            int tmpSERef = p.First;
            SIFToolLowerCase.csel73(ref tmpSERef);
            int inn = 1;
            int[] il = new int[3];
            int iant = 0;
            il[0] = p.Second;

            SuperElementResults results = null;

            foreach (string sectionCard in sectionCards)
            {
                SIFToolLowerCase.gres73(recordAdministrator, sectionCard, il, ref inn, out iant);
                if (iant > 0)
                {
                    results = SuperElementRecordReader.SetSuperElementResults(recordAdministrator, p.First, sectionCard, iant);
                    break;
                }
            }
            
            return results;
        }
    }
}
