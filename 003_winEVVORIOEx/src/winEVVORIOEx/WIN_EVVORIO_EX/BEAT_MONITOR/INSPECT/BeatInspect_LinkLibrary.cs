namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///링크 라이브러리로 검사
    ///</summary>
    class BeatInspect_LinkLibrary
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_LinkLibrary()
        {

        }
        ///<summary>
        ///로드
        ///</summary>
        public void Load()
        {

        }
    }
}
