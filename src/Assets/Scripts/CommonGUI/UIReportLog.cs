using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Single persistent instance that records recent log messages and uploads a report on startup, on
/// the first exception, on a hang, or on request.
/// </summary>
public class UIReportLog : MonoBehaviour {
    public static UIReportLog instance=null;
    public bool exception_found;


    public enum Reason { None, Crashed, Exception, Timeout, StatsStart } //Razon por la que se envía el log

    private CircularBuffer<string> logs; //buffer circular para almacenar los ultimos logs hasta 80
    public Reason currentReason;
    private bool checkingTimeout;
    private float lastActionTime;
    private float timeoutLimit = 15; //15 segundos es el tiempo a partir del cual se cuelga el juego

    private void HandleException(string condition, string stackTrace, LogType type)
    {
        // After the first reported exception nothing more is recorded, so the buffer keeps the
        // lines leading up to it.
        if (exception_found) return;
        if (logs == null)  logs = new CircularBuffer<string>(80);

        logs.Put(type.ToString() + " " + condition);
        if (type==LogType.Exception)
        {
            logs.Put(stackTrace);
            // Each exclusion is checked across the whole buffer, so one matching line among the
            // last 80 entries stops the report.
            if (!logsContains("UICCMain.generateRandomName") && !logsContains("UIComposition.OnClickGenerateRandomName") && !logsContains("SetDrawRangeToContainCaretPosition")) //nunca se envía el log cuando se capturan estas excepciones
            {
                exception_found = true;
                if (PlayerPrefs.GetInt("SendReportsAutomatically", 1) == 1) //si está configurado para enviar cazuelas, las enviamos
                {
                    currentReason = Reason.Exception;
                    StartUpload();
                }
                else //si no está configurado para enviar cazuelas, añadimos el botón de enviar
                {
                    EnableLogSenderButton(Reason.Exception);
                }
            }
        }
    }
    bool logsContains(string data)
    {
        if (logs != null)
        {
            string[] tmp = logs.ToArray();
            foreach (var log in tmp)
            {
                if (log != null)
                {
                    if (log.Contains(data))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }


    private void OnApplicationQuit()//con esto sabemos que salimos del juego correctamente
    {
        PlayerPrefs.SetInt("GameStartedCheck", 0);
        PlayerPrefs.Save();
    }

    void Update()
    {
        if (checkingTimeout)
        { //si estamos comprobando el timeout... a ver si la cosa va
            // Hangs are measured in real time. The report fires once, because checking is turned
            // off before it is sent.
            if (Time.realtimeSinceStartup - lastActionTime >= timeoutLimit)
            { //si han pasado mas segundos de los establecidos -> el juego se ha colgado
                checkingTimeout = false;
                if (PlayerPrefs.GetInt("SendReportsAutomatically", 1) == 1) //si está configurado para enviar logs cuando se cuelgo el juego se manda
                {
                    currentReason = Reason.Timeout;
                    StartUpload();
                }
                else //si no, debemos enseñar el botón de mandar logs en la opciones
                {
                    EnableLogSenderButton(Reason.Timeout);
                }
            }
        }
    }


    public void SendReport()
    {
        // Reason None sends the full log buffer along with a screenshot.
        currentReason = Reason.None;
        StartUpload();
    }

    /// <summary>
    /// Each call to updateTimeout restarts the countdown; a caller that stops calling it triggers
    /// the timeout report.
    /// </summary>
    public void startTimeoutCheck(float timeout)
    {
        timeoutLimit = timeout;  
        lastActionTime = Time.realtimeSinceStartup;
        checkingTimeout = true;
        Debug.Log("started");
    }

    public void stopTimeoutCheck()
    {
        checkingTimeout = false;
    }

    public void updateTimeout()
    {
        lastActionTime = Time.realtimeSinceStartup;
    }

    void Awake()
    {
        //*** COMPROBAMOS SI HAY OTRO LOGSENDER EN LA ESCENA y nos cargamos el nuevo
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A duplicate from a reloaded scene removes itself before it subscribes to logs or
            // uploads anything.
            Destroy(this.gameObject);
            return;
        }
        Application.logMessageReceived += HandleException; //llamamos a esta función siempre que aparezca algún mensaje de tipo error, aviso, excepción...
        // This default applies until startTimeoutCheck sets a new limit.
        timeoutLimit = 30;
        // Every launch sends a stats report with no logs and no screenshot.
        currentReason = Reason.StatsStart;
        StartUpload();
    }


    public void EnableLogSenderButton(Reason r)
    {
        // This also stops HandleException from overwriting the reason later.
        exception_found = true; //por seguridad esto a true, así si hay mas excepciones no llega a este método y no refresca el currentReason
        currentReason = r;
    }

    void StartUpload()
    {
        StartCoroutine("UploadLevel");
    }

    IEnumerator UploadLevel()
    {
        WWWForm form = new WWWForm();

        form.AddField("action", "level upload");
        string SteamName = "-";
        string version = Application.version;

        form.AddField("user", SteamName);
        form.AddField("email", "autoreport");
        form.AddField("description", "autoreport");
        form.AddField("lang", LocaleManager.currentLanguage);
        // Memory sizes are in MB and are divided by 1024 to give GB. Example: 4096 gives 4.
        form.AddField("system",
         SystemInfo.deviceType + " " +
         SystemInfo.deviceModel + " " +
         SystemInfo.deviceName + "\n" +
         SystemInfo.graphicsDeviceName + "/" +
         SystemInfo.graphicsDeviceVersion + "/" +
         "Memory=" + SystemInfo.graphicsMemorySize / 1024f + "Gb" + "\n" +
         SystemInfo.operatingSystem + "\n" +
         SystemInfo.processorType + "/ RAM=" + SystemInfo.systemMemorySize / 1024f + "Gb");
        form.AddField("version", version);
        form.AddField("game", Application.productName);
        form.AddField("reason", currentReason.ToString());

        string fileName = string.Empty;
        byte[] bytes = new byte[0];

        if (SaveGameDataManagerInterface.lastSlotWasSQLite) {
            Debug.Log("Sending SQLite version");
            if (System.IO.File.Exists(SaveGameDataManagerInterface.lastSlotPathLoaded))
            {
                form.AddField("file", "file");
                fileName = SaveGameDataManagerInterface.lastSlotPathLoaded;
                try
                {
                    Debug.Log("Reading bytes "+fileName);
                    bytes = File.ReadAllBytes(fileName);
                }
                catch (System.Exception exception)
                {
                    Debug.Log("ALEX DEVELOPER UIReportLog.cs UploadLevel() -> " + exception.Message);
                }
                form.AddBinaryData("file", bytes, SteamName + ".yls", "application/yls");
            }
        } else {
            if (SaveGameDataManagerInterface.lastSlotDataLoaded != null) {
                Debug.Log("Sending normal version");
                form.AddField("file", "file");
                form.AddBinaryData("file", ASCIIEncoding.ASCII.GetBytes(SaveGameDataManagerInterface.lastSlotDataLoaded), SteamName + ".yls", "application/yls");
            } 
        }
        // Send Report/Stats
        if (currentReason == Reason.Timeout || currentReason == Reason.Exception || currentReason == Reason.None) //envía el informe completo para mirar los logs
        {
            //Logs
            if (logs != null)
            {
                string logsCache = string.Empty;
                string[] tmpLog = logs.ToArray();
                foreach (var log in tmpLog)
                {
                    if (log != null)
                    {
                        logsCache += log+"\n";
                    }
                }
                bytes = ASCIIEncoding.ASCII.GetBytes(logsCache);
                fileName = "logs.txt";
                Debug.Log(fileName + " " + bytes.Length);
                form.AddField("logs", "file");
                form.AddBinaryData("logs", bytes, fileName, "application/yls");
            }
        }
        else if(currentReason == Reason.Crashed)
        {
            fileName = "logs.txt";
            if(CrashReport.lastReport != null)
            {
                bytes = ASCIIEncoding.ASCII.GetBytes(CrashReport.lastReport.text);
            }else{
                bytes = ASCIIEncoding.ASCII.GetBytes("No crash report num reports="+CrashReport.reports.Length);
            }
            Debug.Log(fileName + " " + bytes.Length);
            form.AddField("logs", "file");
            form.AddBinaryData("logs", bytes, fileName, "application/yls");
        }

        //Screenshot
        if (currentReason != Reason.StatsStart)
        {
            fileName = Application.persistentDataPath + "/temp_screen.png";
            if (File.Exists(fileName))
            {
                // The old capture is deleted first so a stale screenshot is never sent.
                File.Delete(fileName);
            }
            ScreenCapture.CaptureScreenshot(fileName);
            // The capture is written after the frame ends, so the file is read only after a
            // one-second wait.
            yield return new WaitForSeconds(1f);

            if (File.Exists(fileName))
            {
                try
                {
                    bytes = File.ReadAllBytes(fileName);
                }
                catch (System.Exception exception)
                {
                    Debug.Log("ALEX DEVELOPER UIReportLog.cs UploadLevel() -> " + exception.Message);
                }
                Debug.Log(fileName + " " + bytes.Length);
                form.AddField("screen", "file");
                form.AddBinaryData("screen", bytes, fileName, "application/yls");
            }
        }

        // The upload address can be changed through PlayerPrefs.
        WWW w = new WWW(PlayerPrefs.GetString("ReportsUrl", "http://127.0.0.1:8642/levelupload.php"), form);
        yield return w;

        if (w.error != null)
            print(w.error);
        else {
            if (w.uploadProgress == 1 && w.isDone)
            {
                print("upload ok");
                print(w.text);
            }
            print("bye");
        }
    }
}
