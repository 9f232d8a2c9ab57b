/*
 * Builds, encrypts and posts a play-log request for one media entry, then folds the server's reply
 * back into that entry's shared play state. MakePacket runs first. Under the media list lock it
 * copies device, app and media fields into inData and records the requested action on the entry.
 * It then serializes inData to compact camel-case JSON, logs it and stores the encrypted form in
 * enPacket. SendPacket posts enPacket to the entry's play-log URL, decrypts and logs the reply
 * into dnPacket, parses it into outData, maps failure codes into the returned BeatResultError and,
 * when the reply is accepted, stores it and copies its timing fields back into the entry.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using winEVVORIOEx;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB;
using System.Runtime.CompilerServices;
using winEVVORIOEx.IXTEZO.STM_RESET;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST
{
	/// <summary>
	/// Holds one request/response exchange; enPacket, dnPacket, inData and outData are instance
	/// fields, so an instance keeps whatever MakePacket and SendPacket last wrote.
	/// </summary>
	class BeatRequest_PlayLog
	{
			
		/// <summary>
		/// Encrypted form of the serialized inData, filled by MakePacket and posted by SendPacket;
		/// it stays "" until MakePacket gets a non-empty encryption result.
		/// </summary>
		public string enPacket = "";
        /// <summary>
        /// Decrypted reply text from the server, which SendPacket also stores on the media entry
        /// through SetPlayLog_Json.
        /// </summary>
        public string dnPacket = "";
        public In_data inData = new In_data();
        public out_data outData = new out_data();

        /// <summary>
        /// Request body serialized with a camel-case resolver; every field already starts
        /// lower-case, so the JSON keys match the field names, e.g. "finalMediaTime".
        /// </summary>
        public class In_data
        {
            public string action;
            public string appVersion;
            public string deviceDesc;
            public string deviceId;
            public string osType;
            public string osVersion;
            public string type;
            public string version;
            public string courseId;
            public string extraId;
            public string lectureId;

            public string overlapType; 
            public string saleId;
            public string siteId;
            public string studyId;
            public string subtitleType;

            public int finalMediaTime;
            public int lastMediaTime;
            public string payId;
            public string playLog;

            public string playLogSave; 
            public int playedMediaTime;
            public int playedTime;
            public string playerInfo;
            public int remainedTime;
            public string userId;

        }
        /// <summary>
        /// Reply body; every field starts as "", so a key absent from the reply leaves "", and only
        /// an explicit JSON null yields null.
        /// </summary>
        public class out_data
        {
            public string type = "";
            public string resultCode = "";
            public string retCode = "";
            public string errorMsg = "";
            public string siteId = "";
            public string lectureName = "";
            public string movieLastTime = "";
            public string subtitleUrl = "";
            public string updateTime = "";
            public string streamUrl = "";
            public string course_type = "";
            public string sale_multiplenum = "";
            public string sale_multiple = "";
            public string optPlayflag = "";
            public string optMultiple = "";
            public string optMultiplenumber = "";
            public string study_time = "";
            public string movie_time = "";
            public string movie_total_sec = "";

            public out_data() { }
        }

        public BeatRequest_PlayLog() { }

        /// <summary>
        /// The list lock is taken before the lookup and released on both the missing-entry path and
        /// the normal path before serialization, so the JSON and crypto work runs without holding
        /// it.
        /// </summary>
        public BeatProtocol.BeatResultError MakePacket(string mkey, BeatRequestType.playlog_type ePlayLog)
		{
            BeatProtocol.BeatResultError result = new BeatProtocol.BeatResultError();

            BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
            BeatMediaData mediaData = BeatProtocol.hBeatProtocol.mediaDataList.GetData(mkey);

            // An unknown mkey returns result "1" with sys_errorcode "e_mediakey"; ToString on the
            // enum yields the member name, not its number 1000.
            if(mediaData==null)
            {
                BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();

                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_mediakey.ToString();

                return result;
            }

            // The action goes into the packet as its enum name, e.g. "prepare" or "finish".
            inData.action = ePlayLog.ToString();
            inData.appVersion = BeatProtocol.hBeatProtocol.commonData.appData.appVersion;
            inData.deviceDesc = BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceDesc;
            inData.deviceId = BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceId;
            inData.osType = BeatProtocol.hBeatProtocol.commonData.deviceInfo.osType;
            inData.osVersion = BeatProtocol.hBeatProtocol.commonData.deviceInfo.osVersion;

            inData.type = "playLog";
            inData.version = "1.0";

            // Identifying fields come from the entry; for prepare, studyId is replaced below by a
            // new value.
            inData.courseId = mediaData.mediaInfo.courseId;
            inData.extraId = mediaData.mediaInfo.extraId;
            inData.lectureId = mediaData.mediaInfo.lectureId;
            inData.overlapType = "true";
            inData.saleId = mediaData.mediaInfo.saleId;
            inData.siteId = mediaData.mediaInfo.siteId;
            inData.studyId = mediaData.mediaInfo.studyId;
            inData.subtitleType = "false";



            // The action recorded on the entry is what BeatCmd_Playing and BeatCmd_PlayEnd check
            // before sending update or finish; it is stored here even if the later send fails.
            if (ePlayLog == BeatRequestType.playlog_type.prepare)
            {
                mediaData.mediaInfo.ePlayLogAction = BeatRequestType.playlog_type.prepare;

                // prepare starts a new study: a fresh GUID becomes the entry's studyId, and
                // because later actions copy mediaInfo.studyId into the packet, start, update and
                // finish all reuse this id.
                Guid guid = Guid.NewGuid();

                mediaData.mediaInfo.studyId = guid.ToString();
                inData.studyId = mediaData.mediaInfo.studyId;

                // prepare reports every time as zero with an empty play log.
                inData.finalMediaTime = 0;
                inData.lastMediaTime = 0;

                inData.playedMediaTime = 0;
                inData.playedTime = 0;
                inData.playLog = "";
                inData.playLogSave = "true";


            }
            else if (ePlayLog == BeatRequestType.playlog_type.start)
            {
                mediaData.mediaInfo.ePlayLogAction = BeatRequestType.playlog_type.start;

                inData.finalMediaTime = 0;
                // start sends the entry's movieLastTime as lastMediaTime, a value that SendPacket
                // refreshes from each accepted reply.
                inData.lastMediaTime = mediaData.mediaPlayTimeInfo.movieLastTime;

                inData.playedMediaTime = 0;
                inData.playedTime = 0;
                inData.playLog = "";
                inData.playLogSave = "true";

            }
            else if (ePlayLog == BeatRequestType.playlog_type.update)
            {
                // update and finish send the accumulated play times and the joined play log.
                mediaData.mediaInfo.ePlayLogAction = BeatRequestType.playlog_type.update;
                inData.finalMediaTime = mediaData.mediaPlayTimeInfo.movieLastTime;
                inData.lastMediaTime = mediaData.mediaPlayTimeInfo.lastMediaTime;

                inData.playedMediaTime = mediaData.mediaPlayTimeInfo.playedMediaTime;

                inData.playedTime = mediaData.mediaPlayTimeInfo.playedTime;
                inData.playLog = mediaData.mediaPlayTimeInfo.playLog;
                inData.playLogSave = "true";


                // The play log sent is every entry of mediaInfo.playLog concatenated in order,
                // with no separator added here; an empty list gives "".
                inData.playLog = "";
                for (int i = 0; i < mediaData.mediaInfo.playLog.Count; i++)
                {
                    inData.playLog += mediaData.mediaInfo.playLog[i];
                }
            }
            else if (ePlayLog == BeatRequestType.playlog_type.finish)
            {
                mediaData.mediaInfo.ePlayLogAction = BeatRequestType.playlog_type.finish;

                inData.finalMediaTime = mediaData.mediaPlayTimeInfo.movieLastTime;

                // A movieLastTime of 0 falls back to lastMediaTime; e.g. movieLastTime 0 with
                // lastMediaTime 340 sends finalMediaTime 340, while movieLastTime 360 sends 360.
                if (mediaData.mediaPlayTimeInfo.movieLastTime == 0)
                {
                    inData.finalMediaTime = mediaData.mediaPlayTimeInfo.lastMediaTime;
                }
                inData.lastMediaTime = mediaData.mediaPlayTimeInfo.lastMediaTime;

                inData.playedMediaTime = mediaData.mediaPlayTimeInfo.playedMediaTime;

                inData.playedTime = mediaData.mediaPlayTimeInfo.playedTime;
                inData.playLog = mediaData.mediaPlayTimeInfo.playLog;
                inData.playLogSave = "true";


                inData.playLog = "";
                for (int i = 0; i < mediaData.mediaInfo.playLog.Count; i++)
                {
                    inData.playLog += mediaData.mediaInfo.playLog[i];
                }

            }
            

            // These fields are set for every action; remainedTime is always sent as 0.
            inData.payId = mediaData.mediaInfo.payId;
            inData.playerInfo = mediaData.mediaInfo.playerInfo;
            inData.remainedTime = 0;
            inData.userId = mediaData.mediaInfo.userId;

            // Last use of mediaData; everything the packet needs has been copied into inData
            // before the lock is released.
            BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();


            string sPlayPacket = JsonConvert.SerializeObject(inData, Formatting.Indented ,
                new JsonSerializerSettings
                {
                    ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
                });

            // Flattens the indented JSON by dropping the space after colons and commas and each
            // "\r\n"; the text is logged after this, so the log shows exactly what gets encrypted.
            sPlayPacket = sPlayPacket.Replace(": ", ":");
            sPlayPacket = sPlayPacket.Replace("\r\n", "");
            sPlayPacket = sPlayPacket.Replace(", ", ",");
            BeatLog.hBeatLog.WriteSendEvvorioToServer(sPlayPacket);

            // An empty encryption result is the only failure detected here; result then carries
            // e_Encrypt_Base64.
            enPacket = BeatCrypto.Encrypt_Base64(sPlayPacket);
            if (enPacket.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_Encrypt_Base64.ToString();
            }
            return result;
		}
        /// <summary>
        /// Posts the enPacket left by the last MakePacket call on this instance, so MakePacket must
        /// run first; ePlayLog only selects which action the reply is stored under.
        /// </summary>
        public BeatProtocol.BeatResultError SendPacket(string mkey, BeatRequestType.playlog_type ePlayLog)
        {
            BeatProtocol.BeatResultError result = new BeatProtocol.BeatResultError();

            string url = BeatProtocol.hBeatProtocol.mediaDataList.GetOptInfo_playLogUrl(mkey);
            // An entry with no play-log URL fails with e_playLogUrl before any network call.
            if (url.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_playLogUrl.ToString();

                return result;
            }

            Dictionary<string, object> postParams = new Dictionary<string, object>();
            // The encrypted packet travels as the single form field "p".
            postParams.Add("p", enPacket);

            BeatRequest reqPost = new BeatRequest();
            // A failed post reports the same e_playLogUrl code as a missing URL.
            if (reqPost.RequestPost(url, postParams, "beatPlayerWindows") == false)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_playLogUrl.ToString();

                return result;
            }

            // An empty decrypt result counts as failure; the reply is logged only after it
            // decrypts.
            dnPacket = BeatCrypto.Decrypt_Base64(reqPost.sResultPacket);
            if (dnPacket.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_Decrypt_Base64.ToString();

                return result;
            }

            BeatLog.hBeatLog.WriteRecvEvvorioToServer(dnPacket);

            // A reply that parses to null is also reported with e_Decrypt_Base64.
            outData = JsonConvert.DeserializeObject<out_data>(dnPacket);
            if (outData == null)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_Decrypt_Base64.ToString();

                return result;
            }

            // Any resultCode other than "101" marks failure; a numeric retCode is reported as 1000
            // plus its value, e.g. retCode "7" becomes errorcode "1007", while a non-numeric one
            // leaves errorcode unchanged.
            if (outData.resultCode != "101")
            {
                if (int.TryParse(outData.retCode, out int nRetCode))
                {
                    result.errorcode = (1000 + nRetCode).ToString();
                }

                result.result = "1";
            }

            // A retCode above 0 sets the same failure; otherwise the reply is applied to the entry
            // even when the resultCode check above has already set result "1".
            if (GeneralUtility.ConvertToInt32(outData.retCode) > 0)
            {
                if (int.TryParse(outData.retCode, out int nRetCode))
                {
                    result.errorcode = (1000 + nRetCode).ToString();
                }

                result.result = "1";
            }
            else
            {
                try
                {
                    // Defaults movie_time to "0" when the reply sent it as JSON null.
                    if (outData.movie_time == null) outData.movie_time = "0";

                    // Each branch stores the raw reply with SetPlayLog_Json under its action,
                    // then, under the list lock, copies movieLastTime, study_time and movie_time
                    // into the entry; the branches differ only in the action passed, and an entry
                    // that has gone missing is skipped.
                    if (ePlayLog == BeatRequestType.playlog_type.prepare)//0
                    {
                        BeatProtocol.hBeatProtocol.mediaDataList.SetPlayLog_Json(mkey, BeatRequestType.playlog_type.prepare, dnPacket);
                        
                        BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
                        
                        BeatMediaData mediaData = BeatProtocol.hBeatProtocol.mediaDataList.GetData(mkey);
                        if (mediaData != null)
                        {
                            mediaData.mediaPlayTimeInfo.movieLastTime = GeneralUtility.ConvertToInt32(outData.movieLastTime);
                            mediaData.mediaPlayTimeInfo.study_time = GeneralUtility.ConvertToInt32(outData.study_time);
                            mediaData.mediaPlayTimeInfo.movie_time = GeneralUtility.ConvertToInt32(outData.movie_time);
                        }

                        BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                    }
                    else if (ePlayLog == BeatRequestType.playlog_type.start) //1
                    {
                        BeatProtocol.hBeatProtocol.mediaDataList.SetPlayLog_Json(mkey, BeatRequestType.playlog_type.start, dnPacket);
                        
                        BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
                        
                        BeatMediaData mediaData = BeatProtocol.hBeatProtocol.mediaDataList.GetData(mkey);
                        if (mediaData != null)
                        {
                            mediaData.mediaPlayTimeInfo.movieLastTime = GeneralUtility.ConvertToInt32(outData.movieLastTime);
                            mediaData.mediaPlayTimeInfo.study_time = GeneralUtility.ConvertToInt32(outData.study_time);
                            mediaData.mediaPlayTimeInfo.movie_time = GeneralUtility.ConvertToInt32(outData.movie_time);
                        }

                        BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                    }
                    else if (ePlayLog == BeatRequestType.playlog_type.update) //2
                    {
                        BeatProtocol.hBeatProtocol.mediaDataList.SetPlayLog_Json(mkey, BeatRequestType.playlog_type.update, dnPacket);
                        
                        BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
                        
                        BeatMediaData mediaData = BeatProtocol.hBeatProtocol.mediaDataList.GetData(mkey);
                        if (mediaData != null)
                        {
                            mediaData.mediaPlayTimeInfo.movieLastTime = GeneralUtility.ConvertToInt32(outData.movieLastTime);
                            mediaData.mediaPlayTimeInfo.study_time = GeneralUtility.ConvertToInt32(outData.study_time);
                            mediaData.mediaPlayTimeInfo.movie_time = GeneralUtility.ConvertToInt32(outData.movie_time);
                        }

                        BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                    }
                    else if (ePlayLog == BeatRequestType.playlog_type.finish) //3
                    {
                        BeatProtocol.hBeatProtocol.mediaDataList.SetPlayLog_Json(mkey, BeatRequestType.playlog_type.finish, dnPacket);
                        
                        BeatProtocol.hBeatProtocol.mediaDataList.UserLock();

                        BeatMediaData mediaData = BeatProtocol.hBeatProtocol.mediaDataList.GetData(mkey);
                        if (mediaData != null)
                        {
                            mediaData.mediaPlayTimeInfo.movieLastTime = GeneralUtility.ConvertToInt32(outData.movieLastTime);
                            mediaData.mediaPlayTimeInfo.study_time = GeneralUtility.ConvertToInt32(outData.study_time);
                            mediaData.mediaPlayTimeInfo.movie_time = GeneralUtility.ConvertToInt32(outData.movie_time);
                        }

                        BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                    }
                }
                catch(Exception ex)
                {
                    // Any exception while storing or applying the reply returns result "1" with
                    // sys_errorcode "2029".
                    result.result = "1";
                    result.sys_errorcode = "2029";

                    return result;
                }
            }

            return result;

        }
	}
}
