/*
 * Builds an in-memory block list from an XML document whose root is WardenList, then adds fixed
 * entries and downloads script text named by that list. LoadXML is the single entry point: it
 * parses the text, reads the root attributes, then fills itemDic with one Item per child element,
 * keyed by the item_type name. LoadItem must run before LoadCommonItem, LoadUserItem, LoadBandiCam
 * and LoadEvvorio, because those only add to types already present in itemDic. LoadShellScript
 * runs last, so the shellscripts entries already exist. Callers then read the result through
 * GetItem, ExceptionsCheck and GetShellScriptText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using winEVVORIOEx.LIB;

using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;
using System.Net;
using System.IO;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR
{
    /// <summary>
    /// Holds the parsed list for one document: itemDic, the root attributes and the downloaded
    /// script texts. Nothing is cleared between loads, so each instance is meant to take one
    /// LoadXML call.
    /// </summary>
    class BeatInspectTarget
    {
        #region 클래스
        /// <summary>
        /// One allow-list record under an Exceptions child element; any flag attribute left out
        /// takes the value of the owning Item.
        /// </summary>
        public class Exceptions
        {
            public bool bReportToServer = false;     //서버에 로그 보고여부
            public bool bStopPlaying = false;     //재생 중지 여부
            public bool bKillProcess = false;     //프로세스 종료 여부
            public bool bCaseSensitive = false;     //대소문자 구분 여부
            public string value = "";            // 대상 값
            public string description = "";            // 기능 설명
            public string idx = "";            // idx
            public string allowPlay = "";            // allowPlay
        }

        /// <summary>
        /// One block record, read from any child element not named Exceptions; message falls back
        /// to the Item's message, but emessage and allowPlay default to "".
        /// </summary>
        public class Entry
        {
            public bool bReportToServer = false;     //서버에 로그 보고여부
            public bool bStopPlaying = false;     //재생 중지 여부
            public bool bKillProcess = false;     //프로세스 종료 여부
            public bool bCaseSensitive = false;     //대소문자 구분 여부
            public string id = "";            // 대상 id
            public string value = "";            // 대상 값
            public string description = "";            // 기능 설명
            public string allowPlay = "";            // 재생 여부
            public string message = "";            // 경고 메시지            
            public string emessage = "";      // 경고 메시지(영문)  

        }

        /// <summary>
        /// Per-type settings from one WardenList child element; its four flags are the defaults
        /// copied into each Entry and Exceptions that lacks its own attribute.
        /// </summary>
        public class Item
        {
            public item_type eType;                    // 차단 타입
            public bool bReportToServer = false;     //서버에 로그 보고여부
            public bool bStopPlaying = false;     //재생 중지 여부
            public bool bKillProcess = false;     //프로세스 종료 여부
            public bool bCaseSensitive = false;     //대소문자 구분 여부
            public string message = "";            // 경고 메시지
            public string allowPlay = "";            // 재생 여부
            /// <summary>
            /// Both lists can hold objects shared with other Items, because LoadCommonItem and
            /// LoadEvvorio add the same instance to several types; changing one changes it
            /// everywhere.
            /// </summary>
            public List<Exceptions> exceptionsList = new List<Exceptions>();
            public List<Entry> entryList = new List<Entry>();
        }

        /// <summary>
        /// Each member name, through ToString(), is both the XML element name looked up under
        /// /WardenList and the itemDic key, so renaming a member changes which element is read.
        /// </summary>
        public enum item_type
        {
            /// <summary>
            /// Common is not read by LoadItem; LoadCommonItem reads it and copies its records into
            /// five other types.
            /// </summary>
            Common,
            Controls,
            ExeFiles,
            HDMIDevices,
            /// <summary>
            /// The spelling here must match the XML element name exactly, because the lookup is
            /// built from this name.
            /// </summary>
            IpAddresss,
            Properties,
            Signers,
            TerminalExeFiles,
            WindowClasses,
            WindowTitles,
            BrowserExtensions,
            shellscripts,
        }
        #endregion

        /// <summary>
        /// Replaced with a fresh document on each LoadXML call; the Load methods query it, so they
        /// only work after LoadXML has set it.
        /// </summary>
        public XmlDocument xmlDoc = new XmlDocument();

        /// <summary>
        /// Keyed by item_type.ToString(); a type whose element is missing from the XML has no key
        /// at all, so lookups must check ContainsKey or handle a null from GetItem.
        /// </summary>
        public Dictionary<string, Item> itemDic = new Dictionary<string, Item>();       //차단 타입 / 데이터

        /// <summary>
        /// Raw attribute text from the WardenList root, or "" when the attribute is absent; it is
        /// not parsed into a date or a number here.
        /// </summary>
        public string creatDate = "";
        public string maxReport = "";

        /// <summary>
        /// Maps each shellscripts entry value, used as a URL, to the downloaded text; only
        /// successful downloads get a key.
        /// </summary>
        public Dictionary<string, string> dicShellScriptText = new Dictionary<string, string>();


        public BeatInspectTarget()
        {
        }

        /// <summary>
        /// Precondition: itemDic must not already hold the keys being loaded, since itemDic.Add on
        /// a duplicate throws ArgumentException, which reaches the catch below and skips every
        /// later load step.
        /// </summary>
        public void LoadXML(string xmlText)
        {
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "LoadXML");

            try
            {
                // A new document is built before parsing, so a malformed xmlText throws here and
                // nothing below runs; the catch logs the error and the whole input text.
                this.xmlDoc = new XmlDocument();
                this.xmlDoc.LoadXml(xmlText);
                // If the root is not WardenList, the lookup inside returns null and the attribute
                // read throws NullReferenceException, which its own catches do not cover, so
                // control jumps to the catch here and no items load.
                this.LoadWardenListInfo();

                // Each call adds one key only when its element exists; the order among these calls
                // does not matter, but all of them must come before the steps that add into
                // existing types.
                this.LoadItem(item_type.ExeFiles);
                this.LoadItem(item_type.Controls);
                this.LoadItem(item_type.HDMIDevices);
                this.LoadItem(item_type.IpAddresss);
                this.LoadItem(item_type.Properties);
                this.LoadItem(item_type.Signers);
                this.LoadItem(item_type.TerminalExeFiles);
                this.LoadItem(item_type.WindowClasses);
                this.LoadItem(item_type.WindowTitles);
                this.LoadItem(item_type.BrowserExtensions);
                this.LoadItem(item_type.shellscripts);

                // Must follow the LoadItem calls: Common records are pushed into WindowTitles,
                // WindowClasses, Properties, Controls and ExeFiles only when those keys are
                // already present.
                this.LoadCommonItem();
                this.LoadUserItem(); //게임바 차단 항목 추가

                // The fixed entries added here and in LoadUserItem go only into types the XML
                // defined, so a list without ExeFiles gets no fixed ExeFiles entry.
                this.LoadBandiCam();  // 반디캠 차단 항목 추가.

                this.LoadEvvorio(); // winEVVORIOEx 예외처리 항목 추가.

                // Runs last so that the shellscripts Item from LoadItem is in itemDic; each
                // download blocks this call until it finishes or fails.
                this.LoadShellScript();
            }
            catch(Exception e)
            {
                // Load steps already done stay in itemDic, so after an error the object can hold a
                // partly filled list.
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, e.Message);
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, xmlText);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "LoadXML end");
        }

        /// <summary>
        /// Returns null, not an empty Item, when the type's element was absent or its load failed,
        /// so callers must test for null.
        /// </summary>
        public Item GetItem(item_type eType)
        {
            if (!itemDic.ContainsKey(eType.ToString()))
            {
                return null;
            }

            Item item = itemDic[eType.ToString()];
            return item;
        }

        /// <summary>
        /// Returns true as soon as any exception value of that type matches; returns false when the
        /// type was never loaded or its exceptions list is empty.
        /// </summary>
        public bool ExceptionsCheck(string value, item_type eType)
        {
            bool bRet = false;


            if (!itemDic.ContainsKey(eType.ToString()))
            {
                return bRet;
            }

            Item item = itemDic[eType.ToString()];

            for (int i = 0; i < item.exceptionsList.Count; i++)
            {
                string exceptionsValue = item.exceptionsList[i].value;

                // The argument order is value first, exception pattern second; the matching rule
                // itself lives in StringCommon.
                if (StringCommon.ContainCheck(value, exceptionsValue))
                {
                    bRet = true;
                    break;
                }
            }

            return bRet;
        }

 
        /// <summary>
        /// Reads only the two root attributes; an XmlException or InvalidOperationException from
        /// the XPath query is swallowed, leaving the previous values in place.
        /// </summary>
        public void LoadWardenListInfo()
        {
            try
            {
                Item item = new Item();

                // The path is absolute, so it finds the root only when the root element is named
                // WardenList.
                XmlNode wardenListNode = xmlDoc.DocumentElement.SelectSingleNode("/WardenList");
                creatDate = wardenListNode.Attributes["creatDate"] == null ? "" : wardenListNode.Attributes["creatDate"].Value.ToString();
                maxReport = wardenListNode.Attributes["maxReport"] == null ? "" : wardenListNode.Attributes["maxReport"].Value.ToString();
            }
            catch (System.Xml.XmlException e) { }
            catch (System.InvalidOperationException e) { }
        }

        /// <summary>
        /// Builds a complete Item for one type and adds it to itemDic only at the end, so a failure
        /// before that leaves the type with no key rather than a half-filled one.
        /// </summary>
        public void LoadItem(item_type eType)
        {
            try
            {
                Item item = new Item();

                // SelectSingleNode returns the first matching element, so a second element with
                // the same name under WardenList is ignored.
                XmlNode element = xmlDoc.DocumentElement.SelectSingleNode("/WardenList/" + eType.ToString());
                if (element == null)
                {
                    return;
                }

                item.eType = eType;
                item.message = element.Attributes["message"] == null ? "" : element.Attributes["message"].Value.ToString();
                item.allowPlay = element.Attributes["allowPlay"] == null ? "" : element.Attributes["allowPlay"].Value.ToString();

                // Only the exact text "yes" gives true; for example "Yes", "true" or "1" all give
                // false, and a missing attribute also gives false at this level.
                item.bReportToServer = element.Attributes["reportToServer"] == null ? false : element.Attributes["reportToServer"].Value.ToString() == "yes" ? true : false;
                item.bStopPlaying = element.Attributes["stopPlaying"] == null ? false : element.Attributes["stopPlaying"].Value.ToString() == "yes" ? true : false;
                item.bKillProcess = element.Attributes["killProcess"] == null ? false : element.Attributes["killProcess"].Value.ToString() == "yes" ? true : false;
                // The attribute name is read as "caseSentensive"; an attribute spelled any other
                // way is treated as absent.
                item.bCaseSensitive = element.Attributes["caseSentensive"] == null ? false : element.Attributes["caseSentensive"].Value.ToString() == "yes" ? true : false;

                // Each child of the type element is either an Exceptions group, whose own children
                // become Exceptions records, or a single Entry.
                foreach (XmlNode node in element)
                {
                    // A per-child try means an XmlException or InvalidOperationException on one
                    // child skips only that child and keeps the ones already added.
                    try
                    {
                        if (node.Name == "Exceptions")
                        {
                            foreach (XmlNode exceptionsNode in node)
                            {
                                Exceptions exceptions = new Exceptions();

                                exceptions.value = exceptionsNode.Attributes["value"] == null ? "" : exceptionsNode.Attributes["value"].Value.ToString();
                                exceptions.description = exceptionsNode.Attributes["description"] == null ? "" : exceptionsNode.Attributes["description"].Value.ToString();
                                exceptions.idx = exceptionsNode.Attributes["idx"] == null ? "" : exceptionsNode.Attributes["idx"].Value.ToString();
                                exceptions.allowPlay = exceptionsNode.Attributes["allowPlay"] == null ? "" : exceptionsNode.Attributes["allowPlay"].Value.ToString();

                                // Inheritance example: with reportToServer="yes" on the type
                                // element and no reportToServer on this child, bReportToServer is
                                // true; with reportToServer="no" on the child it is false,
                                // whatever the type says.
                                exceptions.bReportToServer = exceptionsNode.Attributes["reportToServer"] == null ? item.bReportToServer : exceptionsNode.Attributes["reportToServer"].Value.ToString() == "yes" ? true : false;
                                exceptions.bStopPlaying = exceptionsNode.Attributes["stopPlaying"] == null ? item.bStopPlaying : exceptionsNode.Attributes["stopPlaying"].Value.ToString() == "yes" ? true : false;
                                exceptions.bKillProcess = exceptionsNode.Attributes["killProcess"] == null ? item.bKillProcess : exceptionsNode.Attributes["killProcess"].Value.ToString() == "yes" ? true : false;
                                exceptions.bCaseSensitive = exceptionsNode.Attributes["caseSentensive"] == null ? item.bCaseSensitive : exceptionsNode.Attributes["caseSentensive"].Value.ToString() == "yes" ? true : false;

                                item.exceptionsList.Add(exceptions);
                            }
                        }
                        else
                        {
                            Entry entry = new Entry();

                            entry.id = node.Attributes["id"] == null ? "" : node.Attributes["id"].Value.ToString();
                            entry.value = node.Attributes["value"] == null ? "" : node.Attributes["value"].Value.ToString();
                            entry.description = node.Attributes["description"] == null ? "" : node.Attributes["description"].Value.ToString();
                            // Only message inherits from the Item; a child without emessage gets
                            // "", not the Item's text.
                            entry.message = node.Attributes["message"] == null ? item.message : node.Attributes["message"].Value.ToString();
                            entry.emessage = node.Attributes["emessage"] == null ? "" : node.Attributes["emessage"].Value.ToString();
                            entry.allowPlay = node.Attributes["allowPlay"] == null ? "" : node.Attributes["allowPlay"].Value.ToString();

                            entry.bReportToServer = node.Attributes["reportToServer"] == null ? item.bReportToServer : node.Attributes["reportToServer"].Value.ToString() == "yes" ? true : false;
                            entry.bStopPlaying = node.Attributes["stopPlaying"] == null ? item.bStopPlaying : node.Attributes["stopPlaying"].Value.ToString() == "yes" ? true : false;
                            entry.bKillProcess = node.Attributes["killProcess"] == null ? item.bKillProcess : node.Attributes["killProcess"].Value.ToString() == "yes" ? true : false;
                            entry.bCaseSensitive = node.Attributes["caseSentensive"] == null ? item.bCaseSensitive : node.Attributes["caseSentensive"].Value.ToString() == "yes" ? true : false;

                            item.entryList.Add(entry);
                        }
                    }
                    catch (System.Xml.XmlException e) { }
                    catch (System.InvalidOperationException e) { }
                }

                // The Item is registered only after all children are read; any exception other
                // than the two caught below, such as ArgumentException on a duplicate key, leaves
                // this method and reaches LoadXML.
                itemDic.Add(eType.ToString(), item);
            }
            catch (System.Xml.XmlException e) { }
            catch (System.InvalidOperationException e) { }
        }

        /// <summary>
        /// Parses the Common element the same way LoadItem does, but also copies each record into
        /// other types and stores Common under its own key.
        /// </summary>
        public void LoadCommonItem()
        {
            try
            {
                item_type eType = item_type.Common;
                Item item = new Item();

                // No Common element means no copies and no Common key; the other types keep only
                // their own records.
                XmlNode element = xmlDoc.DocumentElement.SelectSingleNode("/WardenList/" + item_type.Common.ToString());
                if (element == null)
                {
                    return;
                }

                item.eType = eType;
                item.message = element.Attributes["message"] == null ? "" : element.Attributes["message"].Value.ToString();
                item.allowPlay = element.Attributes["allowPlay"] == null ? "" : element.Attributes["allowPlay"].Value.ToString();

                item.bReportToServer = element.Attributes["reportToServer"] == null ? false : element.Attributes["reportToServer"].Value.ToString() == "yes" ? true : false;
                item.bStopPlaying = element.Attributes["stopPlaying"] == null ? false : element.Attributes["stopPlaying"].Value.ToString() == "yes" ? true : false;
                item.bKillProcess = element.Attributes["killProcess"] == null ? false : element.Attributes["killProcess"].Value.ToString() == "yes" ? true : false;
                item.bCaseSensitive = element.Attributes["caseSentensive"] == null ? false : element.Attributes["caseSentensive"].Value.ToString() == "yes" ? true : false;

                foreach (XmlNode node in element)
                {
                    try
                    {
                        if (node.Name == "Exceptions")
                        {
                            foreach(XmlNode exceptionsNode in node)
                            {
                                Exceptions exceptions = new Exceptions();

                                exceptions.value = exceptionsNode.Attributes["value"] == null ? "" : exceptionsNode.Attributes["value"].Value.ToString();
                                exceptions.description = exceptionsNode.Attributes["description"] == null ? "" : exceptionsNode.Attributes["description"].Value.ToString();
                                exceptions.idx = exceptionsNode.Attributes["idx"] == null ? "" : exceptionsNode.Attributes["idx"].Value.ToString();
                                exceptions.allowPlay = exceptionsNode.Attributes["allowPlay"] == null ? "" : exceptionsNode.Attributes["allowPlay"].Value.ToString();

                                exceptions.bReportToServer = exceptionsNode.Attributes["reportToServer"] == null ? item.bReportToServer : exceptionsNode.Attributes["reportToServer"].Value.ToString() == "yes" ? true : false;
                                exceptions.bStopPlaying = exceptionsNode.Attributes["stopPlaying"] == null ? item.bStopPlaying : exceptionsNode.Attributes["stopPlaying"].Value.ToString() == "yes" ? true : false;
                                exceptions.bKillProcess = exceptionsNode.Attributes["killProcess"] == null ? item.bKillProcess : exceptionsNode.Attributes["killProcess"].Value.ToString() == "yes" ? true : false;
                                exceptions.bCaseSensitive = exceptionsNode.Attributes["caseSentensive"] == null ? item.bCaseSensitive : exceptionsNode.Attributes["caseSentensive"].Value.ToString() == "yes" ? true : false;

                                // The same Exceptions instance is added to each present type and
                                // to Common, so all of these lists share one object per record.
                                if (itemDic.ContainsKey(item_type.WindowTitles.ToString())) itemDic[item_type.WindowTitles.ToString()].exceptionsList.Add(exceptions);
                                if (itemDic.ContainsKey(item_type.WindowClasses.ToString())) itemDic[item_type.WindowClasses.ToString()].exceptionsList.Add(exceptions);
                                if (itemDic.ContainsKey(item_type.Properties.ToString())) itemDic[item_type.Properties.ToString()].exceptionsList.Add(exceptions);
                                if (itemDic.ContainsKey(item_type.Controls.ToString())) itemDic[item_type.Controls.ToString()].exceptionsList.Add(exceptions);
                                if (itemDic.ContainsKey(item_type.ExeFiles.ToString())) itemDic[item_type.ExeFiles.ToString()].exceptionsList.Add(exceptions);

                                item.exceptionsList.Add(exceptions);
                            }
                        }
                        else
                        {
                            Entry entry = new Entry();

                            entry.id = node.Attributes["id"] == null ? "" : node.Attributes["id"].Value.ToString();
                            entry.value = node.Attributes["value"] == null ? "" : node.Attributes["value"].Value.ToString();
                            entry.description = node.Attributes["description"] == null ? "" : node.Attributes["description"].Value.ToString();
                            entry.message = node.Attributes["message"] == null ? item.message : node.Attributes["message"].Value.ToString();
                            entry.emessage = node.Attributes["emessage"] == null ? "" : node.Attributes["emessage"].Value.ToString();
                            entry.allowPlay = node.Attributes["allowPlay"] == null ? "" : node.Attributes["allowPlay"].Value.ToString();

                            entry.bReportToServer = node.Attributes["reportToServer"] == null ? item.bReportToServer : node.Attributes["reportToServer"].Value.ToString() == "yes" ? true : false;
                            entry.bStopPlaying = node.Attributes["stopPlaying"] == null ? item.bStopPlaying : node.Attributes["stopPlaying"].Value.ToString() == "yes" ? true : false;
                            entry.bKillProcess = node.Attributes["killProcess"] == null ? item.bKillProcess : node.Attributes["killProcess"].Value.ToString() == "yes" ? true : false;
                            entry.bCaseSensitive = node.Attributes["caseSentensive"] == null ? item.bCaseSensitive : node.Attributes["caseSentensive"].Value.ToString() == "yes" ? true : false;

                            // Types loaded after this call, or absent from the XML, do not receive
                            // the shared Entry; only the five types named here are covered.
                            if (itemDic.ContainsKey(item_type.WindowTitles.ToString())) itemDic[item_type.WindowTitles.ToString()].entryList.Add(entry);
                            if (itemDic.ContainsKey(item_type.WindowClasses.ToString())) itemDic[item_type.WindowClasses.ToString()].entryList.Add(entry);
                            if (itemDic.ContainsKey(item_type.Properties.ToString())) itemDic[item_type.Properties.ToString()].entryList.Add(entry);
                            if (itemDic.ContainsKey(item_type.Controls.ToString())) itemDic[item_type.Controls.ToString()].entryList.Add(entry);
                            if (itemDic.ContainsKey(item_type.ExeFiles.ToString())) itemDic[item_type.ExeFiles.ToString()].entryList.Add(entry);

                            item.entryList.Add(entry);
                        }
                    }
                    catch (System.Xml.XmlException e) { }
                    catch (System.InvalidOperationException e) { }
                }

                // Because the copies are made before this Add, they stay in the other types even
                // if adding Common throws.
                itemDic.Add(eType.ToString(), item);
            }
            catch (System.Xml.XmlException e) { }
            catch (System.InvalidOperationException e) { }
        }

        //게임바 차단 항목 추가
        public void LoadUserItem()
        {
            // Adds one fixed ExeFiles entry with the process-kill and report flags set; nothing is
            // added if ExeFiles was not in the XML.
            item_type eType = item_type.ExeFiles;
           
             // This entry has no id, so id stays "" unlike the fixed entries in LoadBandiCam,
             // which use "0".
             Entry entry = new Entry();
            entry.value = "GameBar.exe";
            entry.description = "게임바";
            entry.message = "게임바";
            entry.emessage = "";
            entry.allowPlay = "";

            entry.bReportToServer = true;
            entry.bStopPlaying = false;
            entry.bKillProcess = true;
            entry.bCaseSensitive = false;

            // No duplicate check: if the XML already lists the same value, ExeFiles will hold two
            // entries for it.
            if (itemDic.ContainsKey(eType.ToString()))
            {
                itemDic[eType.ToString()].entryList.Add(entry);
            }
        }
        // 강제로 반디캠 차단 항목 추가
        public void LoadBandiCam()
        {
            // Adds one fixed entry to each of four types that is present, each with its own value
            // pattern and with kill and report flags on.
            if (itemDic.ContainsKey(item_type.ExeFiles.ToString()))
            {
                Entry entry = new Entry();
                entry.id = "0";
                entry.value = "bdcam";
                entry.description = "반디캠";
                entry.message = "";
                entry.emessage = "";
                entry.allowPlay = "";

                entry.bReportToServer = true;
                entry.bStopPlaying = false;
                entry.bKillProcess = true;
                entry.bCaseSensitive = false;

                itemDic[item_type.ExeFiles.ToString()].entryList.Add(entry);
            }

            if(itemDic.ContainsKey(item_type.WindowTitles.ToString()))
            {
                Entry entry = new Entry();
                entry.id = "0";
                entry.value = "Bandicam*";
                entry.description = "반디캠";
                entry.message = "";
                entry.emessage = "";
                entry.allowPlay = "";

                entry.bReportToServer = true;
                entry.bStopPlaying = false;
                entry.bKillProcess = true;
                entry.bCaseSensitive = false;

                itemDic[item_type.WindowTitles.ToString()].entryList.Add(entry);
            }

            if (itemDic.ContainsKey(item_type.Properties.ToString()))
            {
                Entry entry = new Entry();
                entry.id = "0";
                entry.value = "Bandicam*";
                entry.description = "반디캠";
                entry.message = "";
                entry.emessage = "";
                entry.allowPlay = "";

                entry.bReportToServer = true;
                entry.bStopPlaying = false;
                entry.bKillProcess = true;
                entry.bCaseSensitive = false;

                itemDic[item_type.Properties.ToString()].entryList.Add(entry);
            }

            if (itemDic.ContainsKey(item_type.Controls.ToString()))
            {
                Entry entry = new Entry();
                entry.id = "0";
                entry.value = "*반디캠*";
                entry.description = "반디캠";
                entry.message = "";
                entry.emessage = "";
                entry.allowPlay = "";

                entry.bReportToServer = true;
                entry.bStopPlaying = false;
                entry.bKillProcess = true;
                entry.bCaseSensitive = false;

                itemDic[item_type.Controls.ToString()].entryList.Add(entry);
            }
        }

     
        //강제로 winEVVORIOEx 예외처리항목 추가.
        public void LoadEvvorio()
        {
            //winEVVORIOEx를 예외처리항목에 추가.
            Exceptions exceptions = new Exceptions();

            // The same Exceptions instance goes to up to five types, so changing it through one
            // list changes it in all of them.
            exceptions.value = "winEVVORIOEx*";
            exceptions.description = "";
            exceptions.idx = "0";
            exceptions.allowPlay = "";


            exceptions.bReportToServer = false;
            exceptions.bStopPlaying = false;
            exceptions.bKillProcess = false;
            exceptions.bCaseSensitive = false;


            // Each add depends on the type having been loaded from the XML; a missing type gets no
            // exception record.
            if (itemDic.ContainsKey(item_type.WindowTitles.ToString()))
            {
                itemDic[item_type.WindowTitles.ToString()].exceptionsList.Add(exceptions);
            }

            if (itemDic.ContainsKey(item_type.WindowClasses.ToString()))
            {
                itemDic[item_type.WindowClasses.ToString()].exceptionsList.Add(exceptions);
            }

            if (itemDic.ContainsKey(item_type.Properties.ToString()))
            {
                itemDic[item_type.Properties.ToString()].exceptionsList.Add(exceptions);
            }

            if (itemDic.ContainsKey(item_type.Controls.ToString()))
            {
                itemDic[item_type.Controls.ToString()].exceptionsList.Add(exceptions);
            }

            if (itemDic.ContainsKey(item_type.ExeFiles.ToString()))
            {
                itemDic[item_type.ExeFiles.ToString()].exceptionsList.Add(exceptions);
            }
        }

        /// <summary>
        /// 쉘 스크립트 항목의 URL에서 스크립트 내용을 내려받아 보관함
        /// </summary>

        
        public void LoadShellScript()
        {
            // The entries' value fields are used as URLs; when the shellscripts element was absent
            // this returns null and nothing is downloaded.
            Item item = GetItem(item_type.shellscripts);

            if (item != null)
            {
                foreach (BeatInspectTarget.Entry entry in item.entryList)
                {
                    try
                    {
                        // The URL is also the dictionary key, so GetShellScriptText must be called
                        // with exactly this string.
                        string url = entry.value;

                        using (WebClient client = new WebClient())
                        {
                            using (Stream stream = client.OpenRead(url))
                            {
                                // The response is decoded as EUC-KR no matter what encoding the
                                // server declares.
                                using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("euc-kr")))
                                {
                                    string text = reader.ReadToEnd();
                                    // A repeated URL makes Add throw ArgumentException; the catch
                                    // below logs it, the first text stays stored and the loop
                                    // continues.
                                    dicShellScriptText.Add(url, text);
                                }

                            }
                        }  
                    }
                    catch (Exception e)
                    {
                        // A failed download or read only logs and moves to the next entry, so
                        // dicShellScriptText can be missing some URLs.
                        BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "다운로드 중 오류 발생: " + e.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Returns "" both for a URL that was never listed and for one whose download failed; the
        /// two cases look the same to the caller.
        /// </summary>
        public string GetShellScriptText(string url)
        {
            string ret = "";

            if (dicShellScriptText.ContainsKey(url))
            {
                ret = dicShellScriptText[url];
            }

            return ret;
        }
    }
}
