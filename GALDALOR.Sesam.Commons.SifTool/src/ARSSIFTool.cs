/*
 * Opens a SIN database through an IBasicSIFTool backend and serves it to three consumer
 * interfaces, most of whose members pass their arguments straight to the backend. The
 * prefix-taking constructors record the working directory, make the prefix absolute, switch the
 * process working directory, choose an open status from the SIN file's read-only flag, open the
 * file and cache the super-element contents and their keys. The working directory stays switched
 * for the object's lifetime. Dispose closes the backend once and restores the recorded directory.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    public sealed class ARSSIFTool : IDisposable, INMCP, ICSRTank, ICheckDeflection
    {
        /// <summary>
        /// Working directory captured by the prefix constructors before they switch it; Dispose
        /// sets the process back to it.
        /// </summary>
        private readonly string mOriginalCurrentDirectory;

        /// <summary>
        /// Backend that the interface members call; it is created in the prefix constructors before
        /// Initialize runs.
        /// </summary>
        private readonly IBasicSIFTool m_ASifTool;
        /// <summary>
        /// Set by CloseDataBase or Dispose so that the backend is not closed a second time.
        /// </summary>
        private bool m_isClosed;
        /// <summary>
        /// Super-element data keyed by super-element reference, read from the backend right after
        /// the file is opened.
        /// </summary>
        private SortedDictionary<int, SuperElementData> m_contents;
        /// <summary>
        /// Keys of m_contents in ascending order; it stays null when the contents are null or
        /// empty, so every SuperElementReferences property then returns null.
        /// </summary>
        private List<int> m_superElementReferences;
        private SortedDictionary<int, SortedDictionary<int, LoadComb>> m_allLoadCombinations;
        /// <summary>
        /// Result cases per super-element, filled on the first read of INMCP.ExternalResultCases
        /// and kept for later reads.
        /// </summary>
        private SortedDictionary<int, SortedDictionary<int, ExternalResultCase>> m_allExternalResultCases;
        private SortedDictionary<int, SortedDictionary<int, ResultNode>> m_allNodes;
        private SortedDictionary<int, SortedDictionary<int, ResultElement>> m_allElements;

        /// <summary>
        /// Instantiate a SIFToolwith a path and filename
        /// </summary>
        /// <param name="pathAndFileName"></param>
        public ARSSIFTool( string pathAndFileName )
        {
            FileInfo fi = new FileInfo( pathAndFileName );
            if ( fi.Exists )
            {
#pragma warning disable 219
                String fileAbsolutePath = fi.ToString();
#pragma warning restore 219
 
                string fileName = fi.Name;
            }
            else
            {
                throw new Exception( "the file does not exist!" );
            }
        }

        /// <summary>
        /// Sequence shared by the prefix constructors: record the directory, absolutise the prefix,
        /// switch directory, build the backend, check the SIN file, then open it.
        /// </summary>
        public ARSSIFTool( string prefix, string fileName )
        {
      
            mOriginalCurrentDirectory = Directory.GetCurrentDirectory();
            // This must happen before the switch below, otherwise a relative prefix would resolve
            // against the temp folder; Path.Combine returns the prefix unchanged when it is
            // already rooted.
            prefix = Path.Combine( mOriginalCurrentDirectory, prefix );
            // After a successful construction the process keeps this working directory until
            // Dispose restores it.
            Directory.SetCurrentDirectory( Path.GetTempPath() );
            try
            {
                m_ASifTool = new BasicSIFTool();

                string status = GetOpenStatusForOldSINFiles( prefix, fileName );
                Initialize( prefix, fileName, status );
            }
            catch
            {
                // Undo the directory switch before rethrowing, because a failed constructor hands
                // the caller no instance to dispose.
                Directory.SetCurrentDirectory( mOriginalCurrentDirectory );
                throw;
            }
        }

        /// <summary>
        /// Same sequence as the two-argument form, but the working directory becomes
        /// messageFilePath instead of the temp folder.
        /// </summary>
        public ARSSIFTool( string prefix, string fileName, string messageFilePath )
        {
            mOriginalCurrentDirectory = Directory.GetCurrentDirectory();
            prefix = Path.Combine( mOriginalCurrentDirectory, prefix );
            Directory.SetCurrentDirectory( messageFilePath );
            try
            {
                m_ASifTool = new BasicSIFTool();

                string status = GetOpenStatusForOldSINFiles( prefix, fileName );
                Initialize( prefix, fileName, status );
            }
            catch
            {
                Directory.SetCurrentDirectory( mOriginalCurrentDirectory );
                throw;
            }
        }

        /// <summary>
        /// Same as the two-argument form, except that the backend is built around the given writer.
        /// </summary>
        public ARSSIFTool( string prefix, string fileName, System.IO.StreamWriter anSW )
        {
            mOriginalCurrentDirectory = Directory.GetCurrentDirectory();
            prefix = Path.Combine( mOriginalCurrentDirectory, prefix );
            Directory.SetCurrentDirectory( Path.GetTempPath() );
            try
            {
                m_ASifTool = new BasicSIFTool( anSW );

                string status = GetOpenStatusForOldSINFiles( prefix, fileName );
                Initialize( prefix, fileName, status );
            }
            catch
            {
                Directory.SetCurrentDirectory( mOriginalCurrentDirectory );
                throw;
            }
        }

        /// <summary>
        /// Opens the file with the ".sin" suffix and the status from GetOpenStatusForOldSINFiles,
        /// then caches the contents and their keys; m_ASifTool must already exist.
        /// </summary>
        private void Initialize( string prefix, string fileName, string status )
        {
            string suffix = ".sin";
            m_ASifTool.Open( prefix, fileName, suffix, status );
            m_contents = m_ASifTool.Contents();
            BuildSuperElementReferences();
        }

        /// <summary>
        /// Looks for prefix/fileName.SIN; for example, a read-only file yields "READ" and a
        /// writable one yields "OLD", and that string is passed to the backend's Open.
        /// </summary>
        private string GetOpenStatusForOldSINFiles( string prefix, string fileName )
        {
            string status = null;
            string OldarSINFilePathAndName = Path.Combine( prefix, fileName + ".SIN" );
            FileInfo fi = new FileInfo( OldarSINFilePathAndName );

            //Check if there is a SIN file with old suffix
            if ( fi.Exists )
            {
                if ( fi.IsReadOnly )
                    status = "READ";
                else
                    status = "OLD";
            }
            else
            {
                // A missing file stops construction here, before the backend's Open is called.
                throw new Exception( "the file does not exist! Path+Name = " + OldarSINFilePathAndName );
            }
            return status;
        }

        #region Support For INMCP

        /// <summary>
        /// This property and the matching ones for ICSRTank and ICheckDeflection return the same
        /// list instance, so a change a caller makes to it is seen through all three interfaces.
        /// </summary>
        List<int> INMCP.SuperElementReferences
        {
            get { return m_superElementReferences; }
        }

        List<ExternalResultData> INMCP.GetResultCaseNames( int superElementReference )
        {
            return m_ASifTool.GetResultCaseNames( superElementReference );
        }

        SortedDictionary<int, int> INMCP.GetExternal2InternalElementNumberMap( int superElementReference )
        {
            return m_ASifTool.GetExternal2InternalElementNumberMap( superElementReference );
        }

        ResultElement INMCP.GetElement( int superElementReference, int elementNumber )
        {
            return m_ASifTool.GetElement( superElementReference, elementNumber );
        }

        ElementResult INMCP.GetElementResult( int superElementReference, ExternalResultData externalResultData,
                                              int elementNumber )
        {
            return m_ASifTool.GetElementResult( superElementReference, externalResultData, elementNumber );
        }

        SortedDictionary<int, int> INMCP.GetExternal2InternalNodeNumberMap( int superElementReference )
        {
            return m_ASifTool.GetExternal2InternalNodeNumberMap( superElementReference );
        }

        /// <summary>
        /// Loads all super-elements' result cases on the first access, then returns the cached
        /// dictionary.
        /// </summary>
        SortedDictionary<int, SortedDictionary<int, ExternalResultCase>> INMCP.ExternalResultCases
        {
            get
            {
                GetAllExternalResultCases();
                return m_allExternalResultCases;
            }
        }

        SortedDictionary<int, ExternalResultCase> INMCP.GetResultCaseReferences( int superElementReference )
        {
            // Reads the "RDRESREF" records for one super-element on every call without caching,
            // unlike ExternalResultCases, which reads them for all super-elements once.
            SortedDictionary<int, ExternalResultCase> result = m_ASifTool.GetSuperelementData<ExternalResultCase>("RDRESREF", superElementReference);
            return result;
        }

        List<NodeResult> INMCP.GetNodeResults( int superElementReference, int resultCaseReference )
        {
            return m_ASifTool.GetNodeResults( superElementReference, resultCaseReference );
        }

        #endregion

        #region Support For ICSRTank

        List<int> ICSRTank.SuperElementReferences
        {
            get { return m_superElementReferences; }
        }

        List<ExternalResultData> ICSRTank.GetResultCaseNames( int superElementReference )
        {
            return m_ASifTool.GetResultCaseNames( superElementReference );
        }

        SortedDictionary<string, TextSet> ICSRTank.GetElementGroups( int superElementReference )
        {
            return m_ASifTool.GetSetRelationShips( superElementReference );
        }

        SortedDictionary<int, int> ICSRTank.GetInternal2ExternalElementNumberMap( int superElementReference )
        {
            return m_ASifTool.GetInternal2ExternalElementNumberMap( superElementReference );
        }

        SortedDictionary<int, int> ICSRTank.GetExternal2InternalElementNumberMap( int superElementReference )
        {
            return m_ASifTool.GetExternal2InternalElementNumberMap( superElementReference );
        }

        ResultElement ICSRTank.GetElement( int superElementReference, int elementNumber )
        {
            return m_ASifTool.GetElement( superElementReference, elementNumber );
        }

        ElementResult ICSRTank.GetElementResult( int superElementReference, ExternalResultData externalResultData,
                                                 int elementNumber )
        {
            return m_ASifTool.GetElementResult( superElementReference, externalResultData, elementNumber );
        }

        #endregion

        #region Support For ICheckDeflection

        List<int> ICheckDeflection.SuperElementReferences
        {
            get { return m_superElementReferences; }
        }

        bool ICheckDeflection.BuildTargetNodeSet( int superElementReference, ComparablePoint p1, ComparablePoint p2,
                                                  ComparableVector direction, double tolerance )
        {
            return m_ASifTool.BuildTargetNodeSet( superElementReference, p1, p2, direction, tolerance );
        }

        List<ExternalResultData> ICheckDeflection.GetResultCaseNames( int superElementReference )
        {
            return m_ASifTool.GetResultCaseNames( superElementReference );
        }

        void ICheckDeflection.GetDeflections( int superElementReference, ExternalResultData externalResultData,
                                              ComparableVector direction, out double dz )
        {
            m_ASifTool.GetDeflections( superElementReference, externalResultData, direction, out dz );
        }

        /// <summary>
        /// The flag is set only after Close returns, so if Close throws the flag stays false and
        /// Dispose will try to close again.
        /// </summary>
        void ICheckDeflection.CloseDataBase()
        {
            m_ASifTool.Close();
            m_isClosed = true;
        }

        void ICheckDeflection.InitiateTiming()
        {
            m_ASifTool.InitiateTimingResults();
        }

        void ICheckDeflection.PrintTimingResults( System.IO.StreamWriter anSw )
        {
            m_ASifTool.PrintTimingResults( anSw );
        }

        #endregion

        /// <summary>
        /// Copies the keys in sorted order; for example, contents keyed {7, 2, 5} give the list [2,
        /// 5, 7].
        /// </summary>
        private void BuildSuperElementReferences()
        {
            if ( m_contents != null && m_contents.Count > 0 )
            {
                m_superElementReferences = new List<int>( m_contents.Count );
                foreach ( KeyValuePair<int, SuperElementData> pair in m_contents )
                {
                    m_superElementReferences.Add( pair.Key );
                }
            }
        }

        private void GetAllLoadCombinations()
        {
            if ( m_allLoadCombinations == null )
            {
                m_allLoadCombinations = m_ASifTool.GetData<LoadComb>( "RBLODCMB", m_contents );
            }
        }

        /// <summary>
        /// Runs the backend query over every super-element in m_contents only while the cache is
        /// still null.
        /// </summary>
        private void GetAllExternalResultCases()
        {
            if ( m_allExternalResultCases == null )
            {
                m_allExternalResultCases = m_ASifTool.GetData<ExternalResultCase>("RDRESREF", m_contents);
            }
        }

        private void GetAllElements()
        {
            if ( m_allElements == null )
            {
                m_allElements = m_ASifTool.GetData<ResultElement>( "GELMNT1 ", m_contents );
            }
        }

        private void GetAllNodes()
        {
            if ( m_allNodes == null )
            {
                m_allNodes = m_ASifTool.GetData<ResultNode>( "GNODE   ", m_contents );
            }
        }

        #region Implementation Of IDisposable

        /// <summary>
        /// Explicit implementation, so the object has to be disposed through IDisposable, for
        /// example in a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            try
            {
                if ( m_ASifTool != null && !m_isClosed )
                {
                    // Marking the backend closed before calling Close means a Close that throws is
                    // not retried on a second Dispose.
                    m_isClosed = true;
                    m_ASifTool.Close();
                }
            }
            finally
            {
                // The recorded directory is restored even if closing fails.
                Directory.SetCurrentDirectory( mOriginalCurrentDirectory );
            }
        }

        #endregion
    }
}
