using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_SWITCH
using nn.hid;
#endif
#if UNITY_PS4
using Sony.NP;
#endif


 public class UIOptionsScreen : UIGenericScreen
    {
        public GameObject mainPanel;
        public UIMainGameOptions gameOptions;
        public UIOptionsScreen_PanelControls gameControls;


        [Header("Exit confirm")]
        public GameObject exitConfirmPanel;
        public Text exitConfirmText;
        public Text exitConfirmAcceptText;
        public Text exitConfirmCancelText;
        private Vector2 mousepos = new Vector2(0, 0);
        private bool MouseShowBool = true;
        private float startingtimeScale;
        public override void In(delegate_InFinished callback = null)
        {
            if (Game.instance.loading || this == null) return;

            startingtimeScale = Time.timeScale;
            Time.timeScale = 0;
            if (StopsTime && Engine.Get() != null && !Engine.Get().game_paused)
            {
                Engine.Get().pause();
            }


            base.In();
            FillData();
            InputEventManager.OnCancel += OnButtonContinue;

            if (InputEventManager.IsGamePadControlled)
            {
                InputEventManager.OnStart += OnButtonContinue;
            }

            if (Game.instance != null && Game.instance.cameras != null && Game.instance.cameras.mainCamera != null
                && Game.instance.cameras.mainCamera.GetComponent<CameraMove>() != null)
            {
                Game.instance.cameras.mainCamera.GetComponent<CameraMove>().CanMoveCamera(false);
            }

            if (callback != null) callback();
        }

        public override void Out(delegate_OutFinished callback = null)
        {
            base.Out();
#if UNITY_SWITCH && !UNITY_EDITOR

            Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
#endif
            Time.timeScale = startingtimeScale;

            GameSettings.SavePlayerPrefsPendingChanges();

            if (Game.instance != null && Game.instance.cameras != null && Game.instance.cameras.mainCamera != null
                && Game.instance.cameras.mainCamera.GetComponent<CameraMove>() != null)
            {
                Game.instance.cameras.mainCamera.GetComponent<CameraMove>().CanMoveCamera(true);
            }
            if (callback != null) callback();
        }


        public override void OnDisable()
        {
            base.OnDisable();
            InputEventManager.OnCancel -= OnButtonContinue;
            if (InputEventManager.IsGamePadControlled)
            {
                InputEventManager.OnStart -= OnButtonContinue;
            }
        }

        protected override void FillData()
        {
            if (Game.instance.loading) return;

            mainPanel.SetActive(true);
            gameOptions.gameObject.SetActive(false);
            gameControls.Init();
            exitConfirmPanel.SetActive(false);
            gameOptions.Init();
        }

        public void OnButtonBack()
        {
            gameOptions.gameObject.SetActive(false);
            gameControls.Hide();
            exitConfirmPanel.SetActive(false);
            mainPanel.SetActive(true);
        }

        public void OnButtonContinue()
        {
            if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(this.gameObject)) return;

            if (!gameOptions.gameObject.activeSelf && !gameControls.gameObject.activeSelf && !exitConfirmPanel.activeSelf)
            {
                UIController.instance.uiGame.uiRec.HidePause();

            }
            else
            {
                OnButtonBack();
            }
        }


        public void OnButtonSave()
        {
            GameSaver.SaveGame(saved_ok =>
            {
                OnButtonContinue();
                if (saved_ok)
                {
                    UINotification.Data notiData = new UINotification.Data(UINotification.EType.SYSTEM_ALERT);
                    notiData.title = LocaleManager.getLiteral("_game_saved_alert_popup");
                    notiData.waitTime = 10;
                    notiData.on_top = false;
                    notiData.type = UINotification.EType.SYSTEM_ALERT;
                    notiData.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)notiData.type];
                    notiData.callback = delegate (UINotificationBox ubox)
                    {
                        ubox.HideNotification(2f);
                    };
                    UIController.instance.uiNotificationsManager.EnqueueNotification(notiData);
                }
                else
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_game_saved_error_alert_popup"));
                }
            });
        }

        public void OnButtonOptions()
        {
            mainPanel.SetActive(false);
            gameOptions.gameObject.SetActive(true);
        }


        public void OnButtonControls()
        {
            mainPanel.SetActive(true);
            gameControls.Show();
        }

        public void OnButtonSaveExit()
        {
            ShowConfirmPopup("_ui_quieres_guardar", "_ui_guardar_partida", "_ui_salir_sin_guardar");
        }

        public void OnButtonExit()
        {
            OnButtonSaveExit();
        }

        void ShowConfirmPopup(string textLiteral, string textAccept, string textCancel)
        {
            mainPanel.SetActive(false);
            exitConfirmText.text = LocaleManager.getLiteral(textLiteral);
            exitConfirmAcceptText.text = LocaleManager.getLiteral((textAccept)).ToUpper();
            exitConfirmCancelText.text = LocaleManager.getLiteral((textCancel)).ToUpper();
            exitConfirmPanel.SetActive(true);
        }

        public void OnAcceptExitButton()
        {
            GameSaver.SaveGame(saved_ok =>
            {
                if (saved_ok)
                {
                    OnCancelExitButton();
                }
                else
                {
                    Debug.Log("Save Game failed --> No Disk Space?");
                    OnButtonContinue();
                    UIController.instance.ShowDiskFullAdvise();
                }
            });
        }

        public void OnCancelExitButton()
        {
            UIController.instance.uiNotificationsManager.notification.HideAll();
            OnButtonBack();
            Out();
            if (MiniGameController.currentMiniGame != null)
            {
                MiniGameController.CloseCurrentMinigame();
            }
            UIInfoHouse.changeHouse = false;
            Loader.LoadScene("main");
        }

        private void SaveExitPS4()
        {
            GameSaver.SaveGameAuto(saved_ok =>
            {
                if (saved_ok)
                {
                    OnCancelExitButton();
                }
                else
                {
                    Debug.Log("Save Game failed --> No Disk Space?");
                    SaveExitPS4();
                }
            });
        }
    }
