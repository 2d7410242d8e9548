/*
 * Drives SIFTool file handling for a model. It opens SIF databases on units 1 and 2, reads a
 * formatted FEM file through a sequential unit, copies its records into a database, and uses
 * SRES73 to point GREC73 input and PREC73 output at the right units. ReadFEMAndCreateSIN must run
 * before ReadFEMandCreateLoadSIN, because only it sets the FEM path the latter reuses. The name
 * and path properties must be set before either. Native calls report through ISTAT or STAT, and
 * failures are raised through ExceptionTrigger or ApplicationException.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    using System;
    using System.IO;

    internal class SIFToolInputOutput
    {
        private string _Name;
        private string _Path;
        private string _SINName;
        private string _SINPath;
        /// <summary>
        /// Set only by ReadFEMAndCreateSIN and read by ReadFEMandCreateLoadSIN, which is why the
        /// call order matters.
        /// </summary>
        private string _FEMFilePathAndName;
        /// <summary>
        /// Built in OpenSecondSIFTooldb from SINPath and SINName followed by "2".
        /// </summary>
        private string _SINFilePathAndName2;  // This is the second SIF-Db data base.

        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        public string Path
        {
            get { return this._Path; }
            set { this._Path = value; }
        }


        public string SINName
        {
            get { return this._SINName; }
            set { this._SINName = value; }
        }

        public string SINPath
        {
            get { return this._SINPath; }
            set { this._SINPath = value; }
        }

        public void MoveDataToOutputFEM(int unitFEM, string FemFileName)
        {
            // This method shall only be called for static INPUT FILES

            int SEID = SIFToolStaticHelpers.SuperElementId();

            // The file name gets "L" and the current superelement id appended; for example,
            // "model" with id 3 gives "modelL3" inside Path.
            string femFile = System.IO.Path.Combine(this._Path, FemFileName + "L" + SEID);
            SIFToolStaticHelpers.MoveDataFromSINToFEM(unitFEM, femFile);
        }

        public void MoveDataFromFEMToSIN(int unitFEM, string FEMFileName, string FEMFilePath,
                                         string SINFileName, string SINFilePath)
        {
            // Each directory is joined with its own file name before both full paths go to the
            // helper.
            string femFile = System.IO.Path.Combine(FEMFilePath, FEMFileName);
            string sinFile = System.IO.Path.Combine(SINFilePath, SINFileName);

            SIFToolStaticHelpers.MoveDataFromFEMToSIN(false, unitFEM, femFile, sinFile);
        }

        /// <summary>
        /// Opens a fresh second database and copies into it only the FEM records whose type
        /// contains IDENT, BNLOAD or BELOAD1. It then points input and output at unit 2 and selects
        /// the current superelement.
        /// </summary>
        public void ReadFEMandCreateLoadSIN(int unitFEM)
        {
            // This method is used with DAMAGE restart INPUT FILES

            OpenSecondSIFTooldb();

            // Unit 2 is the second database that OpenSecondSIFTooldb has just opened.
            int imdOut = 2;
            string strOut = ".FEM";
            string statusOld = "OLD";
            string feTypeFormatted = "FORMATTED";
            string feTypeNorsam = "NORSAM";

            int ISTAT = 0;

            // open FEM for input
            SIFTool.OPENSQ(ref unitFEM,
                           this._FEMFilePathAndName, string.Empty,
                           strOut, statusOld, feTypeFormatted,
                           ref ISTAT);

            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMandCreateLoadSIN.SIFTool.OPENSQ");
            }

            int isscSF = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISSC.SingleScalar;

            // Direct GREC73 (FEM) and PREC73 (second SIN)
            SIFTool.SRES73(ref unitFEM, feTypeFormatted, ref imdOut, feTypeNorsam, ref isscSF, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMandCreateLoadSIN.SIFTool.SRES73");
            }

            // One buffer serves every read; each PREC73 writes back exactly the record and IPOS
            // that the preceding GREC73 produced.
            AdministrateDataRecord dataRecord = new AdministrateDataRecord();
            dataRecord.InitialRecordLength = 256;
            dataRecord.InitializeRecord();

            // copy IDENT, BNLOAD and BELOAD1 records from FEM to SIN
            int IPOS = 0;
            // The loop ends only on status 7301 or 7302, or by exception on a negative status, so
            // any positive status keeps reading.
            while (true)
            {
                string CETYP = string.Empty;
                SIFTool.GREC73(ref CETYP, ref IPOS, dataRecord.record, ref dataRecord.recLength, ref ISTAT);
                if (ISTAT == 7301 || ISTAT == 7302)
                {
                    break; // all records read
                }
                if (ISTAT < 0)
                {
                    throw new ApplicationException(SIFMethods.Methods("ReadDataFromSIFToolDB.Read.GREC73", ISTAT));
                }
                // Contains matches substrings, so any type name that includes one of these three
                // is copied as well.
                if (CETYP.Contains("IDENT") || CETYP.Contains("BNLOAD") || CETYP.Contains("BELOAD1"))
                {
                    SIFTool.PRES73(CETYP, ref IPOS, dataRecord.record, ref dataRecord.recLength, ref ISTAT);
                    if (ISTAT < 0)
                    {
                        throw new ApplicationException(SIFMethods.Methods("ReadDataFromSIFToolDB.ReadFEMandCreateLoadSIN.PRES73", ISTAT));
                    }
                }
            }

            SIFTool.CLOSSQ(ref unitFEM, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMandCreateLoadSIN.SIFTool.CLOSSQ");
            }

            // Direct GREC73 and PREC73 back to second SIN
            isscSF = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISSC.SingleScalar;
            // Input and output now both point at unit 2, so later reads see the copied records
            // rather than the FEM file.
            SIFTool.SRES73(ref imdOut, feTypeNorsam, ref imdOut, feTypeNorsam, ref isscSF, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMandCreateLoadSIN.SIFTool.SRES73");
            }

            int SEID = SIFToolStaticHelpers.SuperElementId();
            SIFTool.PSEL73(ref SEID, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMandCreateLoadSIN.SIFTool.PSEL73");
            }

            // Repeats the redirection to unit 2 in InputFromOneImd mode, leaving GREC73 and PREC73
            // on the second database for later callers.
            this.DirectToInputAndOutputSIN();
        }

        private void OpenSecondSIFTooldb()
        {
            // open second SIF-Db (unit 2-11-..) for destination of message exchange

            int imd = 2;
            string SIN = ".SIN";
            string STAT = "NEW";

            // For example, a SINName of "job" gives "job2" inside SINPath.
            this._SINFilePathAndName2 = System.IO.Path.Combine(this._SINPath, this._SINName + imd.ToString());
            // STAT goes in as "NEW" and must come back "EMPTY"; any other value throws and reports
            // the returned status text.
            SIFTool.OPEN73(ref imd, this._SINFilePathAndName2, string.Empty, SIN, ref STAT);
            if (STAT != "EMPTY")
            {
                ExceptionTrigger.Trigger_ArgumentException("SIFToolInputOutput.OpenSecondSIFTooldb.SIFTool.OPEN73 - status = " + STAT);
            }
        }

        private void DirectToInputAndOutputSIN()
        {
            // comands to direct GREC73 and PREC73 to the second SIF-Db (unit 2).
            // From this point GREC73 and PREC73 communicates with second SIF-Db 
            // and not, as usual, with first SIF-Db (unit 1).
            int imd = 2;
            int LGD = (int)SIFToolLowerCase.SIFToolParameters.ImdParamLGD.InputFromOneImd;
            string FETYPE = "NORSAM";
            int issc = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISSC.SingleScalar;
            int ISTAT = 0;

            // Direct GREC73 and PREC73
            SIFTool.SRES73(ref imd, FETYPE, ref LGD, FETYPE, ref issc, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.DirectToInputAndOutputSIN.SIFTool.SRES73");
            }
        }

        /// <summary>
        /// Creates the first database on unit 1 from SINPath and SINName, and copies the whole FEM
        /// file into it with MRES73. It then points input and output back at unit 1, removes every
        /// BNLOAD and BELOAD1 record, and selects the current superelement.
        /// </summary>
        public void ReadFEMAndCreateSIN(int unitFEM)
        {
            // output
            int imdOut = 1;
            string strOut = ".FEM";
            string sin = ".SIN";
            string statusNew = "NEW";
            string statusOld = "OLD";
            string feTypeFormatted = "FORMATTED";
            string feTypeNorsam = "NORSAM";
            this._FEMFilePathAndName = System.IO.Path.Combine(this._Path, this._Name);

            // input - output
            string _nameSIN = System.IO.Path.Combine(this._SINPath, this._SINName);

            string STAT = statusNew;

            // open SIN
            SIFTool.OPEN73(ref imdOut,
                           _nameSIN, string.Empty,
                           sin, ref STAT);
            
            // The database must report "EMPTY" after opening as new; any other status throws.
            if (STAT != "EMPTY")
            {
                ExceptionTrigger.Trigger_ArgumentException("SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.OPEN73 - status = " + STAT);
            }

            int ISTAT = 0;

            // open FEM for input
            SIFTool.OPENSQ(ref unitFEM,
                           this._FEMFilePathAndName, string.Empty,
                           strOut,
                           statusOld,
                           feTypeFormatted, 
                           ref ISTAT);

            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.OPENSQ");
            }

            int isscSF = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISSC.SingleScalar;

            // Direct GREC73 (FEM) and PREC73 (SIN)
            SIFTool.SRES73(ref unitFEM, feTypeFormatted, ref imdOut, feTypeNorsam, ref isscSF, ref ISTAT);
            if( ISTAT != 0 )
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.SRES73");
            }

            // copy from FEM to SIN
            int ISTAT0 = 0;
            SIFTool.MRES73(ref ISTAT0, ref ISTAT);
            // Only a negative status counts as failure here, so positive MRES73 statuses pass.
            if (ISTAT < 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.MRES73");
            }

            SIFTool.CLOSSQ(ref unitFEM, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.CLOSSQ");
            }

            // Direct GREC73 and PREC73 back to SIN
            SIFTool.SRES73(ref imdOut, feTypeNorsam, ref imdOut, feTypeNorsam, ref isscSF, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.SRES73");
            }

            // delete BNLOAD and BELOAD1 records if any
            this.DeleteAllRecordsOfSpecifiedType("BNLOAD");
            // Both deletions run after output has been pointed back at unit 1.
            this.DeleteAllRecordsOfSpecifiedType("BELOAD1");

            int SEID = SIFToolStaticHelpers.SuperElementId();  
            SIFTool.PSEL73(ref SEID, ref ISTAT);
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.ReadFEMAndCreateSIN.SIFTool.PSEL73");
            }
        }

        /// <summary>
        /// Only a negative status throws; zero and positive statuses are accepted.
        /// </summary>
        private void DeleteAllRecordsOfSpecifiedType(string CARD)
        {
            int istat = 0;
            SIFTool.DTAB73(CARD, ref istat);
            if (istat < 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    istat, "SIFToolInputOutput.DeleteAllRecordsOfSpecifiedType.SIFTool.DTAB73");
            }
        }

        /// <summary>
        /// Closes unit 1 and then unit 2; if closing unit 1 throws, unit 2 is left open.
        /// </summary>
        public void Close()
        {
            this.Close(1);
            this.Close(2);
        }

        /// <summary>
        /// Closes only unit 1; the shown code opens the second database only in
        /// ReadFEMandCreateLoadSIN.
        /// </summary>
        public void CloseOne()
        {
            this.Close(1);
        }

        private void Close(int imd)
        {
            int ISTAT = 0;

            SIFTool.CLOS73(ref imd, ref ISTAT);
            
            // Any nonzero CLOS73 status becomes an ArgumentException naming this method.
            if (ISTAT != 0)
            {
                ExceptionTrigger.Trigger_ArgumentException(
                    ISTAT, "SIFToolInputOutput.Close.SIFTool.CLOS73");
            }
        }
    }
}
