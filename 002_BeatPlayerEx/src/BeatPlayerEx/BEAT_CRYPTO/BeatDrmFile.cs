using System;
using System.IO;

namespace BeatPlayerEx.BEAT_CRYPTO
{
    class BeatDrmFile
    {
        public class drm_header
        {

            public long         headerSize = 0;
            public long         contentSize = 0;
            public long         metaSize = 0;
            public string       meta = "";

        }

        public Stream drmStream = null;
        public drm_header drmHeader = new drm_header();



        public bool OpenDrm(string drmPath, FileAccess efileAccess = FileAccess.Read )
        {
            bool   bRet = false;
            try
            {
               bRet = ReadHeader(drmPath);
                drmStream = new FileStream(drmPath, FileMode.Open, efileAccess);

            }
            catch (Exception e)
            {
            }
            return bRet;
        }

        public void Close()
        {
            try
            {

                drmStream.Close();

            }
            catch (Exception e)
            {

            }

        }

        public bool ReadHeader(string drmPath)
        {
            bool    bRet = false;
            try
            {
                var cryptCmd = new BeatMediaCryptCmd();
                cryptCmd.mediaDrmMeta(drmPath);

                if(cryptCmd.dnData.Length <= 0)
                {
                    return bRet;
                }

                char[] chD = new char[2] { '\r', '\n' };
                string[] drmLines = cryptCmd.dnData.Split(chD);

                if(drmLines.Length < 4)
                {
                    return bRet;
                }

                drmHeader.meta = drmLines[0];
                string[] splitHeaderMeta = drmLines[3].Split(new char[] { ',' });

                if(splitHeaderMeta.Length < 3)
                {
                    return bRet;
                }

                drmHeader.headerSize = long.Parse(splitHeaderMeta[0]);
                drmHeader.contentSize = long.Parse(splitHeaderMeta[1]);
                drmHeader.metaSize = long.Parse(splitHeaderMeta[2]);

                bRet = true;

            }
            catch (Exception e)
            {
                
            }

            return bRet;

        }
        public long ContentSize()
        {
            return drmHeader.contentSize;
        }
        public long HeaderSize()
        {
            return drmHeader.headerSize;

        }

        public bool MoveContentPosition(long nPos)
        {
            bool   bRet = false;

            long    nFileContentOffset = drmHeader.headerSize + nPos;
            if (nFileContentOffset < drmStream.Length)
            {
                drmStream.Position = nFileContentOffset;
                bRet = true;
            }

            return bRet;
        }

        public int ReadContent(byte[] buffer, int offset, int count)
        {
            int    nRead = 0;
            char   ch = 's';

            nRead = drmStream.Read(buffer, offset, count);
            if (nRead > 0)
            {
                for (int i = 0; i < nRead; i++)
                {
                    buffer[offset + i] ^= (byte)ch;
                }
                
            }

            return nRead;
        }


    }
}
