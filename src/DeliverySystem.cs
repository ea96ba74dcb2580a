/*
 * Moves purchased items into the house and hands them to the player through the delivery box.
 * While the player is in the house and no box is showing, Update takes the first pending delivery
 * whose day has come, turns it into an Item, shows the box, marks the purchase as delivered and
 * queues a notification. FinishDelivery then completes the record, refreshes the world objects for
 * that kind of item and reloads the pending list through SetDeliveries. isShowing and currentItem
 * are shared by these methods. ShowExpress must set currentItem before FinishDelivery runs, and
 * FinishDelivery clears both so the next delivery can start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DAO;
using UnityEngine.EventSystems;

public class DeliverySystem {
	/// <summary>
	/// Flat record for one delivery. GetItem fills only the fields that match type, so every other
	/// reference field stays 0.
	/// </summary>
	public class Item {
		/// <summary>
		/// GetItem casts the stored numeric delivery.Type straight to this enum, so the order of
		/// members must match the stored codes. Reordering them would misread saved deliveries.
		/// </summary>
		public enum TYPE {
			DECORATION,      //--> productId				
			TECH,            //--> ModelBD, Variant1BD
			GAME,            //--> gameBD, editionBD
			CONSOLE,         //--> ConsoleBD, Edition
			INSTRUMENT,
            SONG,
            UTENSILIO,
            RECETA
		}
		public TYPE type;
		public int referenceDataDeco;
		public int referenceDataTech;
        public int referenceDataTechGroup;
		/// <summary>
		/// Holds Reference_id1 cast to the platform enum.
		/// </summary>
		public GamingPlatformDAO.GamingPlatform referenceDataConsole;
		public int referenceDataGame;
		public int referenceDataGameEditon;
		public int referencePCGroup;
        public int referenceConsoleGroup;
        public int referenceInstrument;
        public int referenceSong;
        public int referenceReceta;
        public int referenceUtensilio;
        /// <summary>
        /// Id of the delivery record, cast to int. FinishDelivery passes it to CompleteDelivery.
        /// </summary>
        public int id_delivery;
	}

    const float timePresent = 0.2f;
    /// <summary>
    /// This class only ever resets it to 0, in ShowExpress, Init and ResetNotOpened.
    /// </summary>
    public int state;

	private Item _currentItem = null;
	public Item currentItem {
		set{ _currentItem = value;}
		get{ return _currentItem;}
	}


	/// <summary>
	/// Pending deliveries. SetDeliveries replaces the whole list, and Update removes one entry each
	/// time it starts showing one.
	/// </summary>
	public DAO.Delivery_datas dailyDeliveries = new DAO.Delivery_datas();

	/// <summary>
	/// Gate for Update. It is true from ShowExpress until FinishDelivery or ResetNotOpened, and
	/// while it is true no new delivery starts.
	/// </summary>
	public bool isShowing;

	public DeliverySystem() {
		isShowing = false;
		state = 0;
	}

	/// <summary>
	/// Resets the same flags as the constructor but leaves currentItem and dailyDeliveries
	/// untouched.
	/// </summary>
	public void Init() {
		isShowing = false;
		state = 0;
	}

  	public float GetDeliveryTime() {
        return timePresent;
	}

    /// <summary>
    /// Queues nothing if a NEW_PRODUCT_ARRIVE notification with the same localized description is
    /// already active, so repeated names do not stack.
    /// </summary>
    private void sendNotification(string texto) {
        if (!UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.NEW_PRODUCT_ARRIVE, LocaleManager.getLiteral("_notification_product_house_desc", "producto_type", LocaleManager.getLiteral(texto)))) {
            UINotification.Data data = new UINotification.Data(UINotification.EType.NEW_PRODUCT_ARRIVE);

            // Names longer than 19 characters are cut to 16 plus "...". A 25-character name
            // becomes 19 characters, while a 19-character name is kept whole.
            if (texto.Length > 19) texto = texto.Substring(0, 16) + "...";
            data.title = LocaleManager.getLiteral("_notification_product_house_title", "producto_type", LocaleManager.getLiteral(texto));
            data.des = LocaleManager.getLiteral("_notification_product_house_desc", "producto_type", LocaleManager.getLiteral(texto));
            data.color = UINotification.eventcolor.blue;
            data.waitTime = 10;
            data.type = UINotification.EType.NEW_PRODUCT_ARRIVE;
            data.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];
            data.on_top = false;
            // When the notification box is used it is hidden with argument 2.
            data.callback = Box => {
                Box.HideNotification(2);
            };

            UIController.instance.uiNotificationsManager.EnqueueNotification(data);
        }
    }

	public void Update() {
        // Outside the house nothing is taken off the list, so due deliveries wait until the player
        // returns.
        if (!Loader.IsInHouse()) return;
        
        if ((!isShowing) && (dailyDeliveries.Count > 0)) {
            // Find returns the first entry in list order whose day is on or before the current
            // day. For example, a delivery for day 5 is picked up on day 7 if nothing earlier in
            // the list qualifies.
            DAO.Delivery_data delivery = dailyDeliveries.Find(o => o.Delivery_day <= Engine.Get().current_day);
            if (delivery != null) {
                // Removed before showing so the next Update cannot pick the same record while the
                // box is open.
                dailyDeliveries.Remove(delivery);

                Item item = GetItem(delivery);


                // If Game.instance.box is null this does nothing, yet the notification below is
                // still sent and isShowing stays false.
                ShowExpress(item);

                string _texto = string.Empty;
                switch (item.type) {
                    case Item.TYPE.CONSOLE: {
                        _texto = GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName((int)item.referenceDataConsole));
                        sendNotification(_texto);
                        break; 
                    }
                    case Item.TYPE.DECORATION: {
                        _texto = DecorationDAO.GetItemName(DecorationDAO.GetItem(item.referenceDataDeco));
                        if (_texto != string.Empty) sendNotification(_texto);
         
                        break;
                    }
                    case Item.TYPE.GAME: {
                        _texto = GamingGameLibraryDAO.GetGameForID(item.referenceDataGame).Name;
                        sendNotification(_texto);

                        break; 
                    }
                    case Item.TYPE.INSTRUMENT: {
                       
                        _texto = InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)item.referenceInstrument);
                        sendNotification(_texto);

                        break;
                    }
                    // Recipes and songs are announced with a generic localized label, not the name
                    // of the specific item.
                    case Item.TYPE.RECETA: {

                        _texto = LocaleManager.getLiteral("_receta");
                        sendNotification(_texto);

                        break;
                    }
                    case Item.TYPE.SONG: {

                        _texto = LocaleManager.getLiteral("_song");
                        sendNotification(_texto);

                        break;
                    }
                    case Item.TYPE.TECH: {

                        _texto = TechnologyDAO.GetItemName(TechnologyDAO.GetTechById(item.referenceDataTech));
                        sendNotification(_texto);

                        break;
                    }
                    case Item.TYPE.UTENSILIO: {

                        _texto = UtensilioDAO.GetUtensilioName(item.referenceUtensilio);
                        sendNotification(_texto);

                        break;
                    }

                }
            }
		}
	}

    /// <summary>
    /// Copies Reference_id1 and, for console, game and tech, Reference_id2 into the fields for the
    /// type. A type code matching no case leaves type at its default of DECORATION with all
    /// references 0.
    /// </summary>
    Item GetItem(DAO.Delivery_data delivery) {
        
        var i = new DeliverySystem.Item();
        i.id_delivery = (int)delivery.Id;
        switch ((Item.TYPE) delivery.Type) {

            case Item.TYPE.CONSOLE: {

                i.type = Item.TYPE.CONSOLE;
                i.referenceDataConsole = (GamingPlatformDAO.GamingPlatform)delivery.Reference_id1;
                // Reference_id2 is the console group, which this class stores but never reads.
                i.referenceConsoleGroup = (int)delivery.Reference_id2;

                break;
            }

            case Item.TYPE.DECORATION: {

                i.type = Item.TYPE.DECORATION;
                i.referenceDataDeco = (int)delivery.Reference_id1;

                break;
            }

            case Item.TYPE.GAME: {

                i.type = Item.TYPE.GAME;
                i.referenceDataGame = (int)delivery.Reference_id1;
                i.referenceDataGameEditon = (int)delivery.Reference_id2;
                
                break;
            }

            case Item.TYPE.TECH:{

                i.type = Item.TYPE.TECH;
                i.referenceDataTech = (int)delivery.Reference_id1;
                i.referenceDataTechGroup = (int)delivery.Reference_id2;

                break;
            }

            case Item.TYPE.INSTRUMENT: {

                i.type = Item.TYPE.INSTRUMENT;
                i.referenceInstrument = (int)delivery.Reference_id1;
  
                break;
            }

            case Item.TYPE.SONG: {

                i.type = Item.TYPE.SONG;
                i.referenceSong = (int)delivery.Reference_id1;

                break;
            }

            case Item.TYPE.RECETA: {

                i.type = Item.TYPE.RECETA;
                i.referenceReceta = (int)delivery.Reference_id1;

                break;
            }

            case Item.TYPE.UTENSILIO: {

                i.type = Item.TYPE.UTENSILIO;
                i.referenceUtensilio = (int)delivery.Reference_id1;

                break;
            }

        }

        return i;
    }

	/// <summary>
	/// Expects currentItem to be set by ShowExpress. If it is null, the dereference throws inside
	/// the try, the error is logged, and the list is still reloaded and the flags reset.
	/// </summary>
	public void FinishDelivery() {
		DAO.Delivery_data delivery = null;

		try {

            delivery = DeliveryDataDAO.CompleteDelivery(currentItem.id_delivery);

            // Drops the completed record from the local list in case it is still there.
            if (delivery != null)
                dailyDeliveries.Remove(delivery);

            // Items of these four types are shown on shelves, so the shelves are rebuilt only when
            // gamesShelf exists.
            if (currentItem.type == Item.TYPE.RECETA || currentItem.type == Item.TYPE.SONG || currentItem.type == Item.TYPE.GAME || currentItem.type == Item.TYPE.CONSOLE) {

                if (Engine.Get().gamesShelf != null) {

                    Engine.Get().gamesShelf.InitShelves();
                }
            }


			if( currentItem.type == Item.TYPE.CONSOLE) {
				Engine.Get().objectsLoader.ReUpdateConsoles();

			}else if(currentItem.type == Item.TYPE.DECORATION) {
				// Each decoration delivery may award a card, using the main level, 100 and the
				// "CardDecoration" tag.
				CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 100, "CardDecoration");

			}else if( currentItem.type == Item.TYPE.TECH) {
                
                var tech = DAO.DAOExcel.Technology_item.getByid((long)currentItem.referenceDataTech);

                if (tech.Model == (int)TechnologyDAO.EMODEL.PC) {
                    // Refreshes the first TComputer whose group matches the delivered tech group.
                    // Nothing happens if there is none.
                    var PC = Game.instance.tObjects.Find(o => o is TComputer && (o as TComputer).group == currentItem.referenceDataTechGroup) as TComputer;
                    if (PC != null) PC.NewDeliveryPC();
                }else if (tech.Model == (int)TechnologyDAO.EMODEL.MOBILE) {
                    // For mobiles, Model_level is cast to EMobiles to tell narrativa which phone
                    // was configured.
                    var movil = (TechnologyDAO.EMobiles)tech.Model_level;
                    Engine.Get().narrativa.OnConfigureMobileEvent(movil);
                }

			} else if( currentItem.type == Item.TYPE.INSTRUMENT){
                // Find may return null here, and that value is passed to ReUpdateInstrument as is.
                TGenericInstrument instrument = Game.instance.tObjects.Find(i=> i is TGenericInstrument && (i as TGenericInstrument).instrument == (InstrumentDAO.Instrument)currentItem.referenceInstrument) as TGenericInstrument;
                Engine.Get().objectsLoader.ReUpdateInstrument(instrument);

            } else if(currentItem.type == Item.TYPE.UTENSILIO) {
                TGenericUtensilio utensilio = null;
                // The loop scans every object, so if several utensils match, the last one wins.
                for (int k = 0; k < Game.instance.tObjects.Count; k++) {

                    var tob = Game.instance.tObjects[k];

                    if (tob is TGenericUtensilio) {
                        var ute = (int)((tob as TGenericUtensilio).utensilio);

                        if (ute == currentItem.referenceUtensilio) {
                            utensilio = (TGenericUtensilio)tob;
                        }
                    }
                }

                if (utensilio != null)
                    Engine.Get().objectsLoader.ReUpdateCocinaUtensilio(utensilio, true);
            }

		} catch ( Exception e) {
			// Errors are logged and not rethrown, so the reload and resets below always run.
			Debug.LogError("PETE DEVELOPER BoxPresent.cs FinishDelivery() Message -> " + e.Message);
			Debug.LogError("PETE DEVELOPER BoxPresent.cs FinishDelivery() StackTrace -> " + e.StackTrace);
			
		}

		// Reloading before clearing isShowing lets ResetNotOpened see the box state. Clearing the
		// flag then lets Update show the next due delivery.
		SetDeliveries();
		isShowing = false;
		currentItem = null;
	}

	/// <summary>
	/// Does nothing without a box. Otherwise it sets currentItem, state and isShowing before
	/// MakeAppear, then marks the purchase Delivered for six of the eight types; instruments and
	/// utensils get no state change here.
	/// </summary>
	private void ShowExpress(Item item) {
		if (Game.instance.box != null) {
			currentItem = item;
			state = 0;
            isShowing = true;

			Game.instance.box.MakeAppear();

            if (item.type == Item.TYPE.CONSOLE) {
                GamingPlatformDAO.setPlatformOwnedState((int)item.referenceDataConsole, StoreDAO.PuchaseState.Delivered);
            } else if (item.type == Item.TYPE.GAME) {
                GamingGamesOwnedDAO.setGameOwnedState(item.referenceDataGame, StoreDAO.PuchaseState.Delivered);
            } else if (item.type == Item.TYPE.TECH) {
                TechnologyDAO.SetTechOwnedState(item.referenceDataTech, StoreDAO.PuchaseState.Delivered, item.referenceDataTechGroup);
            } else if (item.type == Item.TYPE.DECORATION) {
                DecorationDAO.SetDecoState(item.referenceDataDeco, StoreDAO.PuchaseState.Delivered);
            } else if(item.type == Item.TYPE.SONG) {
                MusicSongsOwnedDAO.setSongOwnedState(item.referenceSong, StoreDAO.PuchaseState.Delivered);
            }else if(item.type == Item.TYPE.RECETA) {
                CocinaRecetaOwnedDAO.SetRecetaOwnedState(item.referenceReceta, StoreDAO.PuchaseState.Delivered);
            }

            
		}
	}

    /// <summary>
    /// Order matters: unopened records are set back to not delivered first, so GetNotDelivered
    /// includes them and they are shown again.
    /// </summary>
    public void SetDeliveries () {
		// lo primero es hacerse con las cajas no apertutadas para poder resetearlas
		ResetNotOpened();

		// ahora cargamos en una lista local las entregas que el sistema ha generado ( se tienen que recorrer en el update para que las genere)

        dailyDeliveries = DeliveryDataDAO.GetNotDelivered();
    }

	/// <summary>
	/// Skips the reset when there is no box, or when the box has shown an item and has not
	/// finished, so an open delivery is not wiped.
	/// </summary>
	private void ResetNotOpened () {
		// Si la caja esta siendo mostrada ignoramos el resete de la caja
		if ( Game.instance.box == null)
		{
			return;
		}
		//ojo!!!!, el box hay que sincronizarlo, por el ccahce de movement
		if (Game.instance.box.itemShown && !Game.instance.box.DidEnd() ) {
			return;
		}


		DAO.Delivery_datas dataList = DeliveryDataDAO.GetDeliveriesNotOpened();

		Game.instance.box.ResetBox();

		foreach (DAO.Delivery_data i in dataList) {
			// Clears the delivered flag and saves each record so the next GetNotDelivered returns
			// it.
			i.Delivered = 0;
			i.Save();
		}
		// Clearing these lets Update show the reset deliveries again.
		isShowing = false;
		currentItem = null;
		state = 0;
	}


}
