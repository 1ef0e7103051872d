/*
 * Drives a cloud-save screen that compares the local character, read from PlayerPrefs, with the
 * one stored in a Google Play Games saved game slot, and copies data either way. Awake starts
 * sign-in at once. A successful sign-in opens slot "Player1", decodes its bytes as UTF-8 JSON and
 * fills the server column. The Upload and Download buttons only record dataCenterMode and show a
 * confirmation dialog. The Accept handler reads that mode to either commit serialized CloudData to
 * the slot or apply the stored JSON string locally. Each platform step is asynchronous, so every
 * stage is started from the callback of the one before it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

public class DataCenterPanel : MonoBehaviour {
    // KR : LOGIN
    // EN : MESSAGE
    public Text statusMessageText;
    // KR : Login 버튼
    // EN : Login
    public GameObject loginButtonObj;
    // KR : 데이터 센터
    // EN : Data Center
    public GameObject dataCenterObj;
    // KR : Upload 버튼
    // EN : Upload Button
    public GameObject uploadButtonObj;
    // KR : Download 버튼
    // EN : Download Button
    public GameObject downloadButtonObj;
    // KR : 경고 Panel
    // EN : Message Dialog
    public GameObject alertPanel;
    // KR : 경고 메시지
    // EN : Message in Dialog
    public Text alertText;

    // KR : 나의 데이터
    // EN : My Data
    public Image localImage;
    public Text localLevelText;
    public Text localJobText;
    public Text localCoinText;
    // KR : 서버의 데이터
    // EN : Server Data
    public Image serverImage;
    public Text serverLevelText;
    public Text serverJobText;
    public Text serverCoinText;

    // KR : 클래스 이미지.
    // EN : Each type image
    public Sprite solider;
    public Sprite miner;
    public Sprite explorer;
    public Sprite sniper;
    /// <summary>
    /// This sprite is used when the job value matches none of the four types, including 0, which
    /// the code treats as no character yet.
    /// </summary>
    public Sprite none;

    // KR : 데이터 Upload, Download 용도 구분할 변수.
    // EN : The Variable Determining Upload & Download Mode.
    private DataCenterMode dataCenterMode;

    // KR : 데이터 저장할 때 사용할 클래스.
    // EN : Cloud Data Class
    private CloudData cloudData = new CloudData();

    // KR : Server에서 불러온 데이터.
    // EN : Server Data
    private JsonData serverJsonData;
    /// <summary>
    /// Holds the raw JSON text of the last successful read. The download path passes this string,
    /// not serverJsonData, to CloudData.ApplyData. It is set in ReadServerData before
    /// RefreshServerCharacterInfo can enable Download.
    /// </summary>
    private string serverSavedDataString;

    /// <summary>
    /// Everything starts hidden. The login button comes back only if sign-in fails, and the data
    /// center appears only after server data is read or an upload succeeds.
    /// </summary>
    private void Awake() {
        alertPanel.SetActive(false);
        dataCenterObj.SetActive(false);
        loginButtonObj.SetActive(false);
        OnLoginButtonClick();
    }

    private void StatusMessageText(string msg) {
        statusMessageText.text = msg;
    }

    public void OnLoginButtonClick() {
        StatusMessageText(DataManager.Instance.GetTranslation("OnLogin"));
        loginButtonObj.SetActive(false);

        // Saved games are enabled here because every later step uses platform.SavedGame. Activate
        // makes PlayGamesPlatform the Social.Active that the other methods cast to.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();

        // Authentication completes asynchronously, and AuthenticateHandler receives the result.
        Social.localUser.Authenticate(AuthenticateHandler);
    }

    private void AuthenticateHandler(bool isSuccess) {
        if (isSuccess)
        {
            StatusMessageText(DataManager.Instance.GetTranslation("OnLoginSuccess"));
            // "Player1" is also the slot that OnDialogAcceptButtonClick uploads to, so upload and
            // download address the same save.
            ViewServerData("Player1"); // 로그인한 사용자 계정의 값을 출력한다. // Get the value of the logged in user account.
        }
        else
        {
            StatusMessageText(DataManager.Instance.GetTranslation("OnLoginFail"));
            loginButtonObj.SetActive(true);
        }
    }

    public void Update()
    {
        // Escape also serves as the Android back key in Unity, so back leaves to MainScene.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnExitCloudPanelButtonClick();
        }
    }

    public void OnExitCloudPanelButtonClick() {
        SceneManager.LoadScene("MainScene");
    }

    // KR : 서버에서 멀티파일 데이터를 확인한다.
    // EN : Check the multifile data from the server
    public void ViewServerData(string playerSlot) {
        // The cast relies on Activate having run in OnLoginButtonClick. When the user is not
        // authenticated nothing happens and the status text keeps its previous message.
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

        if (Social.localUser.authenticated) {
            // The local column is filled first so it shows even if the server read fails.
            RefreshLocalCharacterInfo();
            StatusMessageText(DataManager.Instance.GetTranslation("OnReceiveServerData"));
            // UseLongestPlaytime picks between conflicting versions by play time instead of asking
            // the player. ServerDataOpened receives the opened metadata.
            platform.SavedGame.OpenWithAutomaticConflictResolution(
                playerSlot,
                DataSource.ReadCacheOrNetwork,
                SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                ServerDataOpened);
        }
    }

    private void ServerDataOpened(SavedGameRequestStatus status, ISavedGameMetadata meta) {
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

        // KR : 서버 연결이 성공했을 때
        // EN : When the connection with the server succeeded
        if (status == SavedGameRequestStatus.Success)
        {
            StatusMessageText(DataManager.Instance.GetTranslation("OnReceiveServerDataSuccess"));
            // Opening yields only metadata; the contents are fetched separately and arrive in
            // ReadServerData.
            platform.SavedGame.ReadBinaryData(meta, ReadServerData);
        }// 서버 연결이 실패했을 때 When the server connection fails.
        else {
            StatusMessageText(DataManager.Instance.GetTranslation("OnReceiveServerDataFail"));
        }
    }

    private void ReadServerData(SavedGameRequestStatus status, byte[] data) {
        // 데이터 로드가 성공했을 때 Data load successful (an empty save holds no data yet)
        if (status == SavedGameRequestStatus.Success && data.Length > 0)
        {
            StatusMessageText(string.Empty);
            dataCenterObj.SetActive(true);
            serverSavedDataString = Encoding.UTF8.GetString(data);
            // The parsed object must contain CharacterType, Level and Money, because
            // RefreshServerCharacterInfo reads all three.
            serverJsonData = JsonMapper.ToObject(serverSavedDataString);
            RefreshServerCharacterInfo();
        }// 데이터 로드가 실패했을 때 Data Loading fails, or the save is empty
        else {
            StatusMessageText(DataManager.Instance.GetTranslation("OnReceiveServerDataFail"));
            // With no usable server save there is nothing to download. Upload is still offered
            // when a local character exists, meaning CharacterType is not 0.
            downloadButtonObj.SetActive(false);
            serverImage.sprite = none;
            serverJobText.text = DataManager.Instance.GetTranslation("Empty");
            serverLevelText.text = DataManager.Instance.GetTranslation("Empty");
            serverCoinText.text = DataManager.Instance.GetTranslation("Empty");
            
            if (PlayerPrefs.GetInt("CharacterType") == 0)
            {
                uploadButtonObj.SetActive(false);
            }
            else
            {
                uploadButtonObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs after CommitUpdate. On success the server column is filled from local PlayerPrefs
    /// rather than by reading the slot back, and both transfer buttons are enabled.
    /// </summary>
    private void SaveUpdate(SavedGameRequestStatus status, ISavedGameMetadata meta)
    {
        if(status == SavedGameRequestStatus.Success)
        {
            PlayerType type;
            StatusMessageText(DataManager.Instance.GetTranslation("OnSendingDataSuccess"));
            dataCenterObj.SetActive(true);
            downloadButtonObj.SetActive(true);
            uploadButtonObj.SetActive(true);

            serverLevelText.text = PlayerPrefs.GetInt("Level").ToString();
            type = (PlayerType)PlayerPrefs.GetInt("CharacterType");
            // Money is stored as a string that defaults to "0", then parsed to a double for
            // formatting.
            serverCoinText.text = Services.GetCommaString(double.Parse(PlayerPrefs.GetString("Money", "0")));
            if (type == PlayerType.SOLIDER)
            {
                serverImage.sprite = solider;
                serverJobText.text = DataManager.Instance.GetTranslation("Solider");
            }
            else if (type == PlayerType.MINER)
            {
                serverImage.sprite = miner;
                serverJobText.text = DataManager.Instance.GetTranslation("Miner");
            }
            else if(type == PlayerType.EXPLORER)
            {
                serverImage.sprite = explorer;
                serverJobText.text = DataManager.Instance.GetTranslation("Explorer");
            }
            else if( type == PlayerType.SNIPER)
            {
                serverImage.sprite = sniper;
                serverJobText.text = DataManager.Instance.GetTranslation("Sniper");
            }
            else
            {
                serverImage.sprite = none;
                serverJobText.text = DataManager.Instance.GetTranslation("Empty");
            }
        }
        else
        {
            StatusMessageText(DataManager.Instance.GetTranslation("OnSendingDataFail"));
        }
    }

    public void OnDialogAcceptButtonClick()
    {
        alertPanel.SetActive(false);
        // The mode was set by the Upload or Download button that opened this dialog.
        if(dataCenterMode == DataCenterMode.UPLOAD)
        {
            // The data center is hidden during the upload, and SaveUpdate shows it again when the
            // commit succeeds.
            dataCenterObj.SetActive(false);
            SaveDataToServer("Player1");
        }
        else if(dataCenterMode == DataCenterMode.DOWNLOAD)
        {
            StatusMessageText(DataManager.Instance.GetTranslation("OnSaveLocalDataStart"));
            // The raw JSON string is applied, then the local column is reread from PlayerPrefs to
            // show the result.
            cloudData.ApplyData(serverSavedDataString);
            RefreshLocalCharacterInfo();
            StatusMessageText(DataManager.Instance.GetTranslation("OnSaveLocalDataEnd"));
        }
    }

    // KR : 서버 저장 방식.
    // EN : Data Save to Server
    public void SaveDataToServer(string playerSlot) {
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

        if (Social.localUser.authenticated) {
            StatusMessageText(DataManager.Instance.GetTranslation("OnSendingData"));
            // This opens the same slot with the same conflict strategy as ViewServerData, but
            // continues in ServerSaveDataOpened.
            platform.SavedGame.OpenWithAutomaticConflictResolution(
                playerSlot,
                DataSource.ReadCacheOrNetwork,
                SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                ServerSaveDataOpened);
        }
        else {
            StatusMessageText(DataManager.Instance.GetTranslation("OnSendingDataFail"));
        }
    }

    private void ServerSaveDataOpened(SavedGameRequestStatus status, ISavedGameMetadata meta) {
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;

        if (status == SavedGameRequestStatus.Success) {
            // MakeData fills cloudData before it is serialized to JSON and then to UTF-8 bytes,
            // the same encoding ReadServerData decodes.
            cloudData.MakeData();
            JsonData saveData = JsonMapper.ToJson(cloudData);
            string jsonData = saveData.ToString();

            byte[] data = Encoding.UTF8.GetBytes(jsonData);

            // Only the description is updated, stamped with the local time. CommitUpdate writes
            // the bytes to the opened slot and reports to SaveUpdate.
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Saved at" + System.DateTime.Now.ToString()).Build();
            platform.SavedGame.CommitUpdate(meta, update, data, SaveUpdate);
        }
        else
        {
            StatusMessageText(DataManager.Instance.GetTranslation("OnSendingDataFail"));
        }
    }

    public void OnDialogCancelButtonClick() {
        alertPanel.SetActive(false);
    }

    public void OnDownloadToLocalButtonClick() {
        dataCenterMode = DataCenterMode.DOWNLOAD;
        alertText.text = DataManager.Instance.GetTranslation("AlertDownloadServerData");
        alertPanel.SetActive(true);
    }

    public void OnUploadToServerButtonClick() {
        dataCenterMode = DataCenterMode.UPLOAD;
        alertText.text = DataManager.Instance.GetTranslation("AlertUploadLocalData");
        alertPanel.SetActive(true);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for missing keys, so a fresh install shows level 0 with the
    /// none sprite and the JobNone label.
    /// </summary>
    private void RefreshLocalCharacterInfo() {
        PlayerType type;
        localLevelText.text = PlayerPrefs.GetInt("Level").ToString();
        type = (PlayerType)PlayerPrefs.GetInt("CharacterType");
        localCoinText.text = Services.GetCommaString(double.Parse(PlayerPrefs.GetString("Money", "0")));

        if (type == PlayerType.SOLIDER)
        {
            localImage.sprite = solider;
            localJobText.text = DataManager.Instance.GetTranslation("Solider");
        }
        else if (type == PlayerType.MINER)
        {
            localImage.sprite = miner;
            localJobText.text = DataManager.Instance.GetTranslation("Miner");
        }
        else if(type == PlayerType.EXPLORER)
        {
            localImage.sprite = explorer;
            localJobText.text = DataManager.Instance.GetTranslation("Explorer");
        }
        else if(type == PlayerType.SNIPER)
        {
            localImage.sprite = sniper;
            localJobText.text = DataManager.Instance.GetTranslation("Sniper");
        }
        else
        {
            localImage.sprite = none;
            localJobText.text = DataManager.Instance.GetTranslation("JobNone");
        }
    }

    private void RefreshServerCharacterInfo() {
        // Each value is turned into text with ToString and then parsed, which works whether
        // LitJson holds it as a number or as a string.
        PlayerType type = (PlayerType)int.Parse(serverJsonData["CharacterType"].ToString());
        serverLevelText.text = serverJsonData["Level"].ToString();
        serverCoinText.text = Services.GetCommaString(double.Parse(serverJsonData["Money"].ToString()));

        if (type == PlayerType.SOLIDER)
        {
            serverImage.sprite = solider;
            serverJobText.text = DataManager.Instance.GetTranslation("Solider");
        }
        else if(type == PlayerType.MINER)
        {
            serverImage.sprite = miner;
            serverJobText.text = DataManager.Instance.GetTranslation("Miner");
        }
        else if(type == PlayerType.EXPLORER)
        {
            serverImage.sprite = explorer;
            serverJobText.text = DataManager.Instance.GetTranslation("Explorer");
        }
        else if(type == PlayerType.SNIPER)
        {
            serverImage.sprite = sniper;
            serverJobText.text = DataManager.Instance.GetTranslation("Sniper");
        }
        else
        {
            if (int.Parse(serverJsonData["Level"].ToString()) == 0)
            {
                serverImage.sprite = none;
                serverJobText.text = DataManager.Instance.GetTranslation("JobNone");
            }
            else
            {
                serverImage.sprite = none;
                serverJobText.text = DataManager.Instance.GetTranslation("JobNone");
            }
        }

        // 데이터 이동 기능
        if (PlayerPrefs.GetInt("CharacterType") == 0)  // 아직 로컬에 캐릭터 직업 생성이 없을 때 When there is no character job creation locally yet.
        {
            // Upload depends only on the local side: with CharacterType 0 there is no character to
            // send.
            uploadButtonObj.SetActive(false);
        }
        else
        {
            uploadButtonObj.SetActive(true);
        }

        // Download 버튼 비활성화 여부
        if ((int)type == 0)  // 서버의 데이터가 없을 때 비활성화 When there is no data on the server, deactive
        {
            // Download needs a server save with both a job type and a nonzero level. For example,
            // CharacterType 2 with Level 0 still hides the button.
            downloadButtonObj.SetActive(false);
        }
        else
        {
            if (int.Parse(serverJsonData["Level"].ToString()) == 0)
            {
                downloadButtonObj.SetActive(false);
            }
            else
            {
                downloadButtonObj.SetActive(true);
            }
        }
    }
}
