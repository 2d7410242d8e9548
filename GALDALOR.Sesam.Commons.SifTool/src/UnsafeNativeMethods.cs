/*
 * Declares the managed signatures through which C# code calls entry points in the native
 * Siftool_cdecl.DLL. Every declaration uses the cdecl convention, so the caller clears the stack
 * after each call. Scalars go by address, so native code can write results into them. Numeric
 * arrays are pinned and passed as pointers, and text goes through StringBuilder or byte buffers.
 * Results come back in these ref arguments and arrays. Most void entries report their status
 * through a trailing ref ISTAT, while the entries with C#-style names return an int instead.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Interop layer. Should mirror the Siftool_cdecl DLL.
    /// </summary>
    static class UnsafeNativeMethods
    {
        /// <summary>
        /// Every int here is passed by address, so native code may change LUMES, LUNOR, NCD and NMD
        /// as well as ISTAT. IUCD and IUMD are pinned and passed as pointers to their first
        /// elements, so native writes show up in the managed arrays once the call returns.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void SIFTOL(ref int LUMES,
            ref int LUNOR,
            ref int NCD,
            int[] IUCD,
            ref int NMD,
            int[] IUMD,
            ref int ISTAT);

        /// <summary>
        /// Both arguments go by address, and status comes back only in ISTAT, so the caller must
        /// check it after the call.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void CLOS73(ref int IMD, ref int ISTAT);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void CLOSSQ(ref int IUNIT, ref int ISTAT);

        /// <summary>
        /// CSEL73, FSAV73, GSEL73 and PSEL73 share the same two-int-by-address shape, so swapping
        /// one for another still compiles and marshals.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void CSEL73(ref int IREF, ref int ISTAT);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void FSAV73(ref int IREF, ref int ISTAT);

        /// <summary>
        /// ISHREF is a fixed managed array the native side writes through a pointer, so the caller
        /// must size it before the call; it cannot grow during the call.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void GESLST(ref int IHTOP,
            int[] ISHREF,
            ref int N1LSEL,
            ref int ISTAT);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void GSEL73(ref int IREF, ref int ISTAT);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void MRES73(ref int IOP, ref int ISTAT);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void PSEL73(ref int IREF, ref int ISTAT);

        /// <summary>
        /// ISTAT is the only argument, so this entry reads and writes nothing but status.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void RSEL73(ref int ISTAT);

        /// <summary>
        /// This entry has no status argument, so failures cannot be seen through its signature;
        /// ISHREF must be allocated by the caller.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void SIFLST(ref int IUNIT, int[] ISHREF, ref int NSEL);

        /// <summary>
        /// STATUS is a raw byte[], so the marshaller passes its bytes unchanged and adds no
        /// terminator, unlike the three StringBuilder arguments. The four by-value L_ ints follow
        /// the text arguments in the same order, and this entry has no ISTAT.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void OPEN73(ref int IMD,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder PREFIX,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder FILNAM,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder EXT,
            byte[] STATUS,
            int L_PREFIX,
            int L_FILNAM,
            int L_EXT,
            int L_STATUS);

        /// <summary>
        /// ISTAT sits between the text arguments and the five by-value L_ ints, and the L_ ints
        /// follow the same order as FILPRE through FORM.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void OPENSQ(
            ref int IUNIT,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder FILPRE,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder FILNAM,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder FILTYP,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder STATUS,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder FORM,
            ref int ISTAT,
            int L_FILPRE,
            int L_FILNAM,
            int L_FILTYP,
            int L_STATUS,
            int L_FORM);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void DREC73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int NWG, int[] IREF, ref int NIREF, ref int ISTAT, int L_IDGR);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void DTAB73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int ISTAT, int L_IDGR);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void GNRC73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int NREC, int[] IREF, ref int NREF, ref int ISTAT, int L_IDGR);

        /// <summary>
        /// The managed name GREC73 binds to the GREC73_D entry. IDGR is a byte[] rather than a
        /// StringBuilder, so the caller must build the exact bytes itself; no ANSI conversion or
        /// terminator is added.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GREC73_D")]
        extern internal static void GREC73(byte[] IDGR, ref int NWG, double[] REC, ref int NREC, ref int ISTAT, int L_IDGR);

        /// <summary>
        /// Binds to GRES73_D. IREF and REC are pinned for the call, and REC must be allocated large
        /// enough for whatever the native side writes into it.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GRES73_D")]
        extern internal static void GRES73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int NWG, int[] IREF, ref int NIREF, double[] REC, ref int NREC, ref int ISTAT, int L_IDGR);

        /// <summary>
        /// IDGR has no MarshalAs, but the DllImport default CharSet is Ansi, so it marshals as an
        /// ANSI string like the LPStr ones. The byte[,] buffers are laid out row-major, with each
        /// row's bytes contiguous and the rows end to end.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void GTXT73(StringBuilder IDGR, int[] IREF, ref int NIREF, byte[,] bTNAME, ref int NLNAME, ref int MLTEXT, byte[,] bTEXT, ref int NLTEXT, ref int ISTAT, int L_IDGR, int L_TNAME, int L_TEXT);

        /// <summary>
        /// Binds to PREM73_D. It passes both an int[] and a double[] buffer, along with IPREC by
        /// address.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PREM73_D")]
        extern internal static void PREM73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int NWG, int[] IREF, ref int NREF, ref int IPREC, double[] REC, ref int NREC, ref int ISTAT, int L_IDGR);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PRES73_D")]
        extern internal static void PRES73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int NWG, double[] REC, ref int NREC, ref int ISTAT, int L_IDGR);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void PTAB73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, int[] ITAB, ref int NTAB, ref int ISTAT, int L_IDGR);

        /// <summary>
        /// TNAME is a StringBuilder here, while GTXT73 takes the name as a byte[,]. Only the text
        /// stays a two-dimensional byte block.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void PTXT73(StringBuilder IDGR, int[] IREF, ref int NIREF, StringBuilder TNAME, ref int NLNAME, byte[,] bTEXT, ref int NLTEXT, ref int ISTAT, int L_IDGR, int L_TNAME, int L_TEXT);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void SFIR73([MarshalAs(UnmanagedType.LPStr)] StringBuilder IDGR, ref int ILOP, ref int ISTAT, int L_IDGR);

        /// <summary>
        /// MIHREF and IHREF are passed together, and IHREF must already exist at the size the
        /// caller passes, since native code writes through its pointer.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void SIFGLS(ref int IHTOP, [MarshalAs(UnmanagedType.LPStr)] StringBuilder OPTION, ref int MIHREF, int[] IHREF, ref int NIHREF, ref int ISTAT, int L_OPTION);

        /// <summary>
        /// The two StringBuilder arguments are matched, in order, by the trailing by-value L_IFORM
        /// and L_OFORM ints.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void SRES73(ref int IFIL, [MarshalAs(UnmanagedType.LPStr)] StringBuilder IFORM, ref int OFIL, [MarshalAs(UnmanagedType.LPStr)] StringBuilder OFORM, ref int IPRSW, ref int ISTAT, int L_IFORM, int L_OFORM);

        /// <summary>
        /// The single int goes by address, and it is the only way a result comes back.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void VTCPUN(ref int icpun);

        /// <summary>
        /// bCVALUE is a caller-allocated byte buffer that native code can fill; it is not converted
        /// to text by the marshaller, so decoding is left to the caller.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl)]
        extern internal static void VTPRMS([MarshalAs(UnmanagedType.LPStr)] StringBuilder CFUNC, [MarshalAs(UnmanagedType.LPStr)] StringBuilder CKEY, byte[] bCVALUE, int L_CFUNC, int L_CKEY, int L_CVALUE);

        /// <summary>
        /// The C# name differs from the SIFTOOLREAD entry point. Status is the int return value,
        /// and isup is an extra by-address value.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SIFTOOLREAD")]
        extern internal static int SiftoolRead([MarshalAs(UnmanagedType.LPStr)] StringBuilder filename, int lname, ref int isup);

        /// <summary>
        /// Both counts come back by address, with status in the return value.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETSETCOUNT")]
        extern internal static int GetSetCount(ref int numberOfSets, ref int stringLengthOut);

        /// <summary>
        /// setNameArray is one StringBuilder, not an array of strings. The marshaller copies the
        /// native ANSI text back only up to the builder's capacity, so the capacity must cover all
        /// names written.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETSETNAMES")]
        extern internal static int GetSetNames(ref int numberOfSets, int[] setIdArray, [MarshalAs(UnmanagedType.LPStr)] StringBuilder setNameArray, int stringLength);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETSETSIZE")]
        extern internal static void GetSetSize(ref int setId, ref int nEl);

        /// <summary>
        /// elementIdArray must be allocated before the call, because the native side writes through
        /// a fixed pointer.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETSETELEMENTS")]
        extern internal static void GetSetElements(ref int setId, ref int nEl, int[] elementIdArray);

        /// <summary>
        /// The six bounds come back through doubles passed by address, and the int return value
        /// carries status.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETSETBOUNDARY")]
        extern internal static int GetSetBoundary(ref int setId, ref double minX, ref double minY, ref double minZ, ref double maxX, ref double maxY, ref double maxZ);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETRESULTCASECOUNT")]
        extern internal static int GetResultCaseCount(ref int numberOfResults, ref int mLen, ref int mTyp);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETRESULTCASENAMES")]
        extern internal static int GetResultCaseNames(ref int numberOfResults, [MarshalAs(UnmanagedType.LPStr)] StringBuilder resultCaseNames, int stringLength);

        /// <summary>
        /// lComb is a ref bool, which by default marshals as a 4-byte Win32 BOOL, so any nonzero
        /// value comes back as true. idRef and refDat are caller-sized buffers.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETRESULTCASEATTRIBUTES")]
        extern internal static int GetResultCaseAttributes(ref int iRes, ref int iRun, ref int iLoad, ref int iCompl, ref bool lComb, [MarshalAs(UnmanagedType.LPStr)] StringBuilder calculationType, int calcTypeStringLength, ref int numTyp, int[] idRef, double[] refDat, ref int mTyp, [MarshalAs(UnmanagedType.LPStr)] StringBuilder attributeType, int attrTypeStringLength);

        /// <summary>
        /// elType and neNod are outputs written by address, and this entry has no status argument.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTSIZE")]
        extern internal static void GetElementSize(ref int elementId, ref int elType, ref int neNod);

        /// <summary>
        /// elementCoordinateArray is filled through a pointer, so it must be allocated before the
        /// call at the size native code writes.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTCOORD")]
        extern internal static void GetElementCoord(ref int elementId, ref int neNode, double[] elementCoordinateArray);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTEXTERNAL")]
        extern internal static void GetElementExternal(ref int intElementId, ref int extElementId);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTINTERNAL")]
        extern internal static void GetElementInternal(ref int extElementId, ref int intElementId);

        /// <summary>
        /// The three material values come back through doubles passed by address.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTMATERIAL")]
        extern internal static void GetElementMaterial(ref int elementId, ref double thickness, ref double yield, ref double elasticEModule);

        /// <summary>
        /// The managed name carries a trailing underscore, but the entry point is
        /// GETELEMENTCENTERSTRESS. Its results come back only through the four ref doubles.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTCENTERSTRESS")]
        extern internal static void GetElementCenterStress_(ref int elementId, ref int loadId, ref double sigmaX, ref double sigmaY, ref double tau, ref double vonMises);

        /// <summary>
        /// All nine double arrays are pinned and passed as pointers, so each must be allocated by
        /// the caller. The int return value carries status.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTMIDPOINTSTRESS")]
        extern internal static int GetElementMidpointStress(ref int elementId, ref int loadId, double[] sigmaX, double[] sigmaY, double[] tauXy, double[] tauXz, double[] tauYz, double[] vonMises, double[] sigmaP1, double[] sigmaP2, double[] pTrans);

        /// <summary>
        /// This signature matches GetElementMidpointStress exactly and differs only in the entry
        /// point it binds to.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETELEMENTMIDPOINTSTRESSWITHTRANSFORMATION")]
        extern internal static int GetElementMidpointStressWithTransformation(ref int elementId, ref int loadId, double[] sigmaX, double[] sigmaY, double[] tauXy, double[] tauXz, double[] tauYz, double[] vonMises, double[] sigmaP1, double[] sigmaP2, double[] pTrans);

        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETBEAMSECTION")]
        extern internal static void GetBeamSection(ref int elementId, ref double area, ref double sectionModWx, ref double sectionModWy, ref double sectionModWz, ref double staticAreaSy, ref double staticAreaSz);

        /// <summary>
        /// The seven stress arrays are caller-allocated buffers that native code fills, and status
        /// comes back as the int return value.
        /// </summary>
        [DllImport("Siftool_cdecl.DLL", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GETBEAMELEMENTSTRESS")]
        extern internal static int GetBeamElementStress(ref int elementId, ref int loadId, double[] sigxxArray, double[] sigbyxArray, double[] sigbzxArray, double[] tauTxArray, double[] tauxyArray, double[] tauxzArray, double[] vonMisesArray);
    }
}
