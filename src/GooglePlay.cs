using UnityEngine;

public class GooglePlay
{
    //구글 연동을 통해 생성된 GoogleServiceManager를 담기위한 static 변수.
    //모든 스크립트에서 접근할때 복잡한 접근을 피하기 위해 사용.

    public static GoogleServiceManager Google = null;
    /// <summary>
    /// Shares the in-app purchase manager the same way; null until something assigns it.
    /// </summary>
    public static IABManager InAppManager = null;

}
