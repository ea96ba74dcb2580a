/*
 * Keeps the per-savegame catalog of generated video games and answers the game store's queries
 * about it. New saves are seeded from default rows and from launch batches for platforms active on
 * day 0. The Update coroutine then runs each day in a fixed order: platform events (announce,
 * launch, retire notice, retire), then game trending and early retirement, then topping up each
 * active or owned retro platform with fresh random games. Games draw on shared formulas for
 * platform traction, prices and trending, on the static lastGameCheap toggle, and on lazily loaded
 * genre, name-generation and sprite caches. Queries filter collections with predicates, and owned
 * games are excluded by building comma-separated id strings that are checked with
 * DAOExcel.valueInList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using UnityEngine;

using DAO;

/// <summary>
/// Every member except isGameRetired is static, so the class is used without instances and its
/// caches and the price toggle last for the whole process.
/// </summary>
public class GamingGameLibraryDAO
{
    /// <summary>
    /// Used by the filtered GetActiveGames overload. Score, Trending and Date all sort highest or
    /// newest first, and None leaves the order FillData produces.
    /// </summary>
    public enum ESortBy : int
    {
        None,
        Score,
        Trending,
        Date
    }
    
    /// <summary>
    /// Values start at 1 and are compared directly with Id_genre in the filtered GetActiveGames, so
    /// each number must match a genre id. GetGenereSprite also looks sprites up by member name, so
    /// renaming a member breaks its icon.
    /// </summary>
    public enum GamingGameGenre
    { 
        Action = 1,
        Adventure,
        RPG,
        Simulation,
        Sports,
        Strategy,
        Platforms,
        Sandbox,
        Racing,
        GraphicalAdventure,
        Casual,
        Puzzle,
        GamingPlatform
    }

	/// <summary>
	/// GenerateNewRandomgame adds this to the announce date, so a new game sits in the upcoming
	/// lists for five days before it goes on sale.
	/// </summary>
	const float GameLaunchDelay = 5.0f; //Days. Days from announce to launch.
	/// <summary>
	/// GenerateLaunchGames announces starting games this many days before day 0, so with the 5-day
	/// launch delay they launch on day -2 and are on sale from the start. GenerateNewGames also
	/// still counts games retired within this window.
	/// </summary>
	const float game_default_life = 7.0f; //Days. Days from announce to launch and retire date.
	const int max_starting_games_per_platform = 3;
	/// <summary>
	/// Base of the per-platform minimum in GenerateNewGames; a random 0 to 2 and the engine's
	/// current_house are added to it.
	/// </summary>
	const int min_games_per_platform = 2;
	/// <summary>
	/// Generation paths other than createLibrary remove this genre from their candidate list, so
	/// ordinary games never get it.
	/// </summary>
	public const int IdGamingPlatformGenre = 13; //ID for the Gaming platform video in the Gaming_genre database
	
   /// <summary>
   /// Flipped after each non-mobile game is generated, so console prices alternate between the
   /// cheap and expensive parts of prices_console. It is shared by all platforms and lives only in
   /// memory.
   /// </summary>
   static bool lastGameCheap = false;
	/// <summary>
	/// GenerateNewRandomgame draws from index 0 upward for cheap games and from index 3 upward for
	/// expensive ones.
	/// </summary>
	public static float [] prices_console = new float [] {12.99f, 24.99f, 34.99f, 49.99f, 59.99f };
	/// <summary>
	/// Any entry can be chosen for games on mobile platforms.
	/// </summary>
	public static float [] prices_mobile = new float [] {0.99f, 1.99f, 2.99f, 5.99f, 10.99f };

	public static int [] MAX_VIDEO_TYPE = new int [] {4, 1, 1, 2, 3};
	
	//Diccionario que contiene la referencia entre el numeros del genero de videojuego
	//y los sprites con los ocnos de cada genero
	private static Dictionary<string, Sprite> genereSprites;
    /// <summary>
    /// Static instance of the games genres for the Newsroom
    /// </summary>
    static Gaming_genres _generes;
    /// <summary>
    /// Static instance of the games genres for the Newsroom
    /// </summary>
    public static Gaming_genres Generes
    {
        get
        {
            // Filled on first access and then reused, so only Gaming-channel genres loaded at that
            // moment are ever seen.
            if (_generes == null)
            {
                _generes = new Gaming_genres();
                _generes.FillData(
                    delegate (Gaming_genre o) { return o.Channel_type == (long)ChannelDAO.ChannelType.Gaming; });
            }
            return _generes;
        }
    }


    /// <summary>
    /// Static instance of the generation name for the Newsroom
    /// </summary>
    static Gaming_name_generations _generationNames;
    /// <summary>
    /// Static instance of the generation name for the Newsroom
    /// </summary>
    public static Gaming_name_generations GenerationNames
    {
        get
        {
            // Same lazy, filled-once cache as Generes, holding the word rows that getRandomName
            // combines into names.
            if (_generationNames == null)
            {
                _generationNames = new Gaming_name_generations();
                _generationNames.FillData(
                    delegate (Gaming_name_generation o) { return o.Channel_type == (long)ChannelDAO.ChannelType.Gaming; });
            }
            return _generationNames;
        }
    }
    

	/// <summary>
	/// Back-fills Id_company on every game row that still has 0, copying it from the game's
	/// platform. Company-based queries such as GetActiveNotOwnedGamesForCompany depend on this
	/// field being set.
	/// </summary>
	public static void Init()
	{
		//Fix Platform without company id
        Gaming_games games = new Gaming_games();
        games.FillData(delegate (Gaming_game o) { return o.Id_company == 0; });
        foreach (var game in games)
        {
            Gaming_platform pform = DAOExcel.Gaming_platform.getByid(game.Id_platform);
            game.Id_company = pform.Id_company;
            game.Save();
        }
	}

	/// <summary>
	/// Sets up a new savegame: it copies the default games, adds launch games for platforms active
	/// on day 0, and then makes sure the player owns one active game on platform 32.
	/// </summary>
	public static void createLibrary(Engine eng, int savegame)
	{
		GenerateDefaultGames(savegame);
		
		GenerateLaunchGames(savegame);
        
        // Stays true only if no active game on platform 32 was found and marked as purchased.
        bool addNew = true;

        // Reads the day and savegame from the engine instead of the savegame argument, so the
        // engine must already point at the new save or the games just generated are not found.
        Gaming_games currentGames = GetActiveGames(Game.instance.GetEngine().current_day, Engine.GetSavegame());
        foreach(Gaming_game go in currentGames)
        {
        	// Only the first matching game is given to the player; the loop stops after it.
        	if(go.Id_platform == 32)
        	{
        		GamingGamesOwnedDAO.AddPurchasedGame((int)go.Id,StoreDAO.PuchaseState.Purchased);
                addNew = false;
        		break;
        	}
        }		
        if(addNew)
        {
        	Gaming_platform pform = DAOExcel.Gaming_platform.getByid(32);
        	// Passes the full Generes list, so unlike the other generation paths this call can
        	// pick the platform genre.
        	Gaming_game go = GenerateNewRandomgame(pform,Game.instance.GetEngine().current_day,Generes,Engine.GetSavegame(),false);
        	GamingGamesOwnedDAO.AddPurchasedGame((int)go.Id,StoreDAO.PuchaseState.Purchased);
        }
	}

	//Este metodo decide la popularidad de la consola dependiendo de sus publicaciones
    //y la fecha actual
	public static float getTimelyTraction(Gaming_platform console, float current_date)
	{
		//Traction value. Limit from 0 to 1 always.			
		float traction_off_factor = 0.8f;
		// All three factors scale the platform's base Traction: 0.8 before launch, 1.0 at the end
		// of its life and 0.5 after retirement.
		float traction_retire_factor = 0.5f;
		float traction_on_factor = 1.0f;
    	float platform_life = console.Retire_date - console.Launch_date;
		// Past Retire_date the platform gets half its traction, but a negative Retire_date gets
		// the pre-launch 0.8 factor instead.
		if (current_date > console.Retire_date) {
    		if (console.Retire_date < 0.0f)
				return traction_off_factor * console.Traction;
    		else
				return traction_retire_factor * console.Traction;
		} else if (current_date < console.Launch_date) {
    		return traction_off_factor * console.Traction;
		} else {
        	// Inside the window, traction rises linearly from 0.8 to 1.0 of Traction. Example:
        	// Traction 60, launch 0, retire 100, day 50 gives a factor of 0.5 and 60 * Lerp(0.8,
        	// 1, 0.5) = 54.
        	float platform_time = current_date - console.Launch_date;
        	float platform_factor = platform_time / platform_life; //The life of the platform passed. 0 Platform created. 1 plaform retired.
        	if (platform_factor > traction_on_factor) //Retire phase
        		return console.Traction * Mathf.Lerp(1.0f, traction_retire_factor, (platform_factor-traction_on_factor)/(1.0f-traction_on_factor)); 
        	else
        		return console.Traction * Mathf.Lerp(traction_off_factor, 1.0f, platform_factor/traction_on_factor);
    	}
	}


	//Este metodo decide el porcentaje de precio segun la tracion. calculado en getTimtelyTraction
	//del precio original del gamings platforms 
	public static float GetConsolePrice(Gaming_platform cons, float current_date)
    {
        // While loading, or when there is no game instance, returns the list price rounded, with
        // no discount and no depreciation.
        if (Game.instance == null || Game.instance.loading)
            return Mathf.RoundToInt(cons.Price);

        // Both discounts are fractions subtracted from a multiplier of 1.
        float talentoffpricefactor = 0f, publishersconsoleoffpricefactor = 0f;

        // The OffPrice talent value is read as a percentage, so 10 becomes 0.10.
        if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.OffPrice))
            talentoffpricefactor = Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.OffPrice) / 100f;

        // Platforms whose company level is at least Contrato get 0.15 off.
        if (CompanyDAO.getCompanyLevel((int)cons.Id_company) >= (int)CompanyDAO.Estados.Contrato)
        {
            //15% off for platforms publishers
            publishersconsoleoffpricefactor = 0.15f;
        }

        // The factor is 1 plus the ShopPrices perk minus both discounts. Example: perk 0, talent
        // 0.10 and publisher 0.15 give 0.75.
        var priceFactor = 1f + Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices) - talentoffpricefactor - publishersconsoleoffpricefactor;
        float lifespan = cons.Retire_date - cons.Launch_date;
        float lifespanYears = lifespan / 365f;
        // The price falls linearly and loses half its value over the platform's lifespan. Example:
        // price 400 and a lifespan of 730 days give a drop of 100 per year, so one year after
        // launch p is 300, and with factor 0.75 the price is 225. The line is not clamped to the
        // lifespan, so it keeps falling after retirement until min_price applies.
        float lowest_price = cons.Price * 0.5f / lifespanYears;
        var p = cons.Price - lowest_price * ((current_date - cons.Launch_date) / 365f);
        var price = (p) * priceFactor;
        
        // The floor is 1 unless the balance table sets min_console_price_reward.
        float min_price = 1f;
        if (DAOExcel.Game_balance.min_console_price_reward != null)
        {
            min_price = DAOExcel.Game_balance.min_console_price_reward.Value;
        }

        // The result is rounded to a whole number even though it is returned as a float.
        return Mathf.RoundToInt(Mathf.Max(price, min_price));
    }

	//el metodo crea un diccionario que relaciona id de una platform con el traction
	//que tiene la consola en la fecha presente
	public static Dictionary<long,float> GetTractionsPlatforms(Gaming_platforms platforms)
	{
		// Turns each platform's traction for today into its share of the total. Example: tractions
		// 30 and 10 become 0.75 and 0.25.
		float fTotalTraction = 0.0f;
		Dictionary<long,float> dicTractions = new Dictionary<long, float>();
		foreach(Gaming_platform go in platforms)
		{
			float fTraction = getTimelyTraction(go,Engine.Get().current_day);	
			// Dictionary.Add throws if the collection holds two platforms with the same Id.
			dicTractions.Add(go.Id,fTraction);
			fTotalTraction += fTraction;	

		}
		// When the total is 0, the raw values are returned as they are, which avoids dividing by
		// zero.
		if(fTotalTraction > 0)
		{
			foreach(Gaming_platform go in platforms)
			{

				float fTraction = dicTractions[go.Id];
				fTraction /= fTotalTraction;	
				dicTractions[go.Id] = fTraction;
			}
		}		
		return dicTractions;
	}

    //metodo que devuelve la lista de plataformas que estan a la venta, excepto los servicios
    public static Gaming_platforms GetActivePlatforms(float current_date)
    {
        // Both bounds are inclusive, so a platform is active on its launch day and on its retire
        // day; Service platforms are left out.
        Gaming_platforms l = new Gaming_platforms();
        l.FillData(delegate (Gaming_platform o)
        {
            return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Platform_type != (long)Gaming_platform.TypeofPlatform.Service;
        });

        return l;
    }
    //metodo que retorna las consolas que estan a la venta
    public static Gaming_platforms GetActiveConsoles(float current_date)
    {
        // Same inclusive window as GetActivePlatforms, but only Console platforms are kept.
        Gaming_platforms l = new Gaming_platforms();
        l.FillData(delegate (Gaming_platform o)
        {
            return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Platform_type == (long)Gaming_platform.TypeofPlatform.Console;
        });

        return l;
    }
    //metodo que retorna las tabletas que estan a la venta
    public static Gaming_platforms GetActiveTablets(float current_date)
    {
        // Same inclusive window, but only Tablet platforms are kept.
        Gaming_platforms l = new Gaming_platforms();
        l.FillData(delegate (Gaming_platform o)
        {
            return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Platform_type == (long)Gaming_platform.TypeofPlatform.Tablet;
        });

        return l;
    }
    //metodo que retorna los juegos activos
    public static Gaming_games GetActiveGames(float current_date, int savegame)
    {
        Gaming_games l = new Gaming_games();
        // Inclusive launch-to-retire window, limited to one savegame.
        l.FillData(delegate (Gaming_game o) { return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Id_savegame == savegame; });

        return l;
    }
    //metodo que retorna los juegos que estan para proximo lanzamiento
    public static Gaming_games GetNextLaunchGames()
    {
        Gaming_games l = new Gaming_games();
        // Uses Launch_date >= today, so a game launching today appears both here and in the active
        // lists. The engine's day and savegame are read when the filter runs.
        l.FillData(delegate (Gaming_game o) { return o.Launch_date >= Engine.Get().current_day && o.Id_savegame == Engine.GetSavegame();  });

        return l;
    }
    //metodo que retorna los juegos activos con unas especificaciones sort y tipos de genero y plataform
    // este metodo rellena los gaming_games
	public static Gaming_games GetActiveGames(float current_date, int savegame, ESortBy sort, GamingGameGenre[] genere, GamingPlatformDAO.GamingPlatform[] platform)
	{
        Gaming_games l = new Gaming_games();
        string sGenre = string.Empty;
        // Both arrays are enumerated before any branch, so neither may be null. The enum values
        // become comma-separated id lists for DAOExcel.valueInList; for example, Action and RPG
        // give "1,3".
        foreach (GamingGameGenre c in genere)
        {
            if (sGenre == string.Empty)
            {
                sGenre += (int)c;
            }
            else
            {
                sGenre += "," + (int)c;
            }
        }
        string sPlat = string.Empty;

        foreach (GamingPlatformDAO.GamingPlatform c in platform)
        {
            if (sPlat == string.Empty)
            {
                sPlat += (int)c;
            }
            else
            {
                sPlat += "," + (int)c;
            }
        }
        // An empty genre or platform array means that field is not filtered at all, not that
        // nothing matches. The four branches cover each combination and share the same comparer.
        if (genere.Length == 0 && platform.Length == 0)
        {
            l.FillData(delegate (Gaming_game o) { return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Id_savegame == savegame; },
                delegate (Gaming_game x, Gaming_game y)
                {
                    // Each comparer compares y with x, so the sort is descending. None returns 0
                    // for every pair.
                    if (sort == ESortBy.None) return 0;
                    if (sort == ESortBy.Score) return y.Rating.CompareTo(x.Rating);
                    if (sort == ESortBy.Trending) return y.Trending_current.CompareTo(x.Trending_current);
                    if (sort == ESortBy.Date) return y.Launch_date.CompareTo(x.Launch_date);
                    return 0;
                });
        }
        else if (genere.Length == 0 && platform.Length > 0)
        {
            l.FillData(delegate (Gaming_game o) { return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Id_savegame == savegame && DAOExcel.valueInList(o.Id_platform, sPlat); },
                delegate (Gaming_game x, Gaming_game y)
                {
                    if (sort == ESortBy.None) return 0;
                    if (sort == ESortBy.Score) return y.Rating.CompareTo(x.Rating);
                    if (sort == ESortBy.Trending) return y.Trending_current.CompareTo(x.Trending_current);
                    if (sort == ESortBy.Date) return y.Launch_date.CompareTo(x.Launch_date);
                    return 0;
                });
        }
        else if (genere.Length > 0 && platform.Length == 0)
        {
            l.FillData(delegate (Gaming_game o) { return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Id_savegame == savegame && DAOExcel.valueInList(o.Id_genre, sGenre); },
                delegate (Gaming_game x, Gaming_game y)
                {
                    if (sort == ESortBy.None) return 0;
                    if (sort == ESortBy.Score) return y.Rating.CompareTo(x.Rating);
                    if (sort == ESortBy.Trending) return y.Trending_current.CompareTo(x.Trending_current);
                    if (sort == ESortBy.Date) return y.Launch_date.CompareTo(x.Launch_date);
                    return 0;
                });
        }
        else
        {
            l.FillData(delegate (Gaming_game o) { return o.Launch_date <= current_date && o.Retire_date >= current_date && o.Id_savegame == savegame && DAOExcel.valueInList(o.Id_genre, sGenre) && DAOExcel.valueInList(o.Id_platform, sPlat); },
                delegate (Gaming_game x, Gaming_game y)
                {
                    if (sort == ESortBy.None) return 0;
                    if (sort == ESortBy.Score) return y.Rating.CompareTo(x.Rating);
                    if (sort == ESortBy.Trending) return y.Trending_current.CompareTo(x.Trending_current);
                    if (sort == ESortBy.Date) return y.Launch_date.CompareTo(x.Launch_date);
                    return 0;
                });
        }
        return l;
    }
    //metodo que genera juegos por defcecto segun el id del savegame
	public static void GenerateDefaultGames(int savegame)
	{
        // Copies every default row into a new game for this savegame. The copy starts in Catalog
        // state with zero sales, and its current trending equals Trending_start.
        Gaming_game_defaults list = new Gaming_game_defaults();
        list.GetAll();

        foreach(Gaming_game_default itemDefault in list)
        {
        	Gaming_game itemGame = new Gaming_game();
        	
        	itemGame.Name = itemDefault.Name;
        	itemGame.Id_genre = itemDefault.Id_genre;
        	itemGame.Id_platform = itemDefault.Id_platform;
        	itemGame.State = (long)StoreDAO.PuchaseState.Catalog;
        	itemGame.Anounce_date = itemDefault.Anounce_date;
        	itemGame.Launch_date = itemDefault.Launch_date;
        	itemGame.Retire_date = itemDefault.Retire_date;
        	itemGame.Hype = itemDefault.Hype;
        	itemGame.Rating = itemDefault.Rating;
        	itemGame.Trending_start = itemDefault.Trending_start;
        	itemGame.Trending_grow = itemDefault.Trending_grow;
        	itemGame.Trending_date_change = itemDefault.Trending_date_change;
        	itemGame.Trending_decrease = itemDefault.Trending_decrease;
        	itemGame.Trending_current = itemDefault.Trending_start;
        	itemGame.Sales = 0;
        	itemGame.Price = itemDefault.Price;
        	itemGame.Id_savegame = savegame;
        	// Id_default links the copy back to its source row; GetGameForDefaultID uses it.
        	itemGame.Id_default = itemDefault.Id;
            // The company comes from the game's platform, not from the default row.
            itemGame.Id_company = GamingPlatformDAO.GetPlatformById(itemGame.Id_platform).Id_company;
            itemGame.Save();
        }	
	}
    //meodo que genera tanto los juegos iniciales de la consola como los juegos predeterminados de dichas consolas
	public static void GenerateLaunchGames(int savegame)
	{
		// Each platform active on day 0 gets a batch of games announced game_default_life days
		// before day 0. Because cons_traction is left at -1, each game uses its platform's own
		// Traction.
		Gaming_platforms list = GetActivePlatforms(0);

        foreach (Gaming_platform platform in list)
        {
            GenerateConsoleGames(platform, -game_default_life, savegame);
        }
	}
    //metodo que retorna un gaming_game segun su id
    public static Gaming_game GetGameForID(long id)
    {
    	Gaming_game obj = null;
    	try
    	{
    		// If the lookup throws, a warning is logged and null is returned; the int overload
    		// below has no such catch.
    		obj = DAOExcel.Gaming_game.getByid(id);
    	}
    	catch(Exception e)
    	{
	        Debug.LogWarning(e.Message);
    	}
    	
    	return obj;
    }
    //metodo que retorna un gaming game segun el default id
    public static Gaming_game GetGameForDefaultID(long id)
    {   
        Gaming_games obj = new Gaming_games();   
        // Fetches at most one row and returns null when the current savegame has no game made from
        // that default row.
        obj.FillData(delegate (Gaming_game o) { return o.Id_default == id && o.Id_savegame == Engine.GetSavegame(); }, null, 1);
        if (obj.Count < 1)
        {
            return null;
        }
        else
        {
            return obj[0];
        }
    }
    /// <summary>
    /// Update the games of the day
    /// </summary>
    /// <returns></returns>
    public static System.Collections.IEnumerator Update(float current_date, int day, int savegame, float delta_time)
    {
        //Update the consoles state
        yield return UpdateConsoles(day, current_date, savegame);
        
        //Update active games 
        UpdateGames(current_date, delta_time, savegame);
        // Each yield lets the next stage run on a later frame when this runs as a coroutine.
        // Because UpdateGames runs first, GenerateNewGames counts live games after today's
        // trending changes and retirements.
        yield return null; 
        
        //Generate new games for new platforms
        GenerateNewGames(current_date, savegame);                
        yield return null;
    }
    //metodo que envia uan compañia como regalo y + generar un juego en la consola si no se posee. Se envia 
    //publicacion de la empresa. 
    public static bool SendCompanyPresent(int idCompany)
    {
        // With no free game slot the present is refused and false is returned. The alert appears
        // only when no popup is open and the tutorial is not active.
        if (GamingGamesOwnedDAO.FreeGamesSpace() < 1)
        {
            if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_game_space_text"), null);
            }
            return false;
        }

        Gaming_games games = GetActiveNotOwnedGamesForCompany(idCompany);

        // Gifts a random not-owned, live game from this company if one exists. Otherwise it
        // generates a new game on a platform of that company, or on any platform, and gifts that.
        if(games.Count > 0)
        {
            games.Shuffle();
            Debug.Log("Envamos regalooo!");
            CompanyDAO.CollectCompanyPresent(idCompany);
            Engine.Get().CompanyGamePresent(games[0]);
        }      
        else
        {
            Debug.Log("Deberiamos crear un juego para poder regalarlo");    
            // The platform genre is excluded, so the generated gift is an ordinary game.
            List<Gaming_genre> g = Generes.FindAll(t => t.Id != GamingGameLibraryDAO.IdGamingPlatformGenre);
            Gaming_platforms platforms = GamingPlatformDAO.GetAllPlatforms();

            Gaming_platform platform = platforms.Find(p => p.Id_company == idCompany);
            if(platform == null)
            {
                // Falls back to a random platform when no platform belongs to the company.
                platform = platforms[MathFuncs.RandomRange(0, platforms.Count - 1)];
            }

            // The new game is announced today and launches GameLaunchDelay days later, but it is
            // gifted right away.
            Gaming_game game = GenerateNewRandomgame(platform, Engine.Get().current_day, g, Engine.GetSavegame(), false);   

            // In both branches the present is marked as collected before the engine hands over the
            // game.
            CompanyDAO.CollectCompanyPresent(idCompany);                     
            Engine.Get().CompanyGamePresent(game);
           
        }
        return true;        
    }
    /////////////// PRIVATE

    //metodo que genera juegos cada cierto tiempo segun la plataform, la fecha y el savegame
	private static void GenerateNewGames(float current_date, int savegame)
	{
        //Add new games for new platforms
        List<Gaming_genre> genres = Generes.FindAll(t => t.Id != GamingGameLibraryDAO.IdGamingPlatformGenre);
        // Owned retro platforms are added to today's active ones, so they keep getting new games
        // even after they retire.
        Gaming_platforms platforms = GetActivePlatforms(current_date);
        Gaming_platforms platforms_retro = GamingPlatformDAO.GetRetroOwned();
        platforms.AddRange(platforms_retro);
		foreach (Gaming_platform cons in platforms)
        {
            Gaming_games games = new Gaming_games();
            // Counts only this platform's launched games in this savegame that trend above 30 and
            // either are still live or retired less than game_default_life days ago.
            games.FillData(delegate (Gaming_game o) { return o.Id_savegame == savegame && o.Launch_date <= current_date && o.Retire_date > current_date-game_default_life && o.Id_platform == cons.Id && o.Trending_current > 30; });
            // Example: current_house 1 and a roll of 2 give 2 + 2 + 1 = 5, so a platform with
            // fewer than 5 such games gets one new game. At most one game per platform is added
            // per call.
            int minimum_games = min_games_per_platform + UnityEngine.Random.Range(0,3) + Engine.Get().current_house;
            if (games.Count < minimum_games)
            {
                GenerateNewRandomgame(cons, current_date, genres, savegame, false);
            }
		}
	}
    	
	//metodo que actualiza los juegos cada cierto tiempo
	private static void UpdateGames(float current_date, float delta_time, int savegame)
	{
		//Update trending of games
        DAOExcel.Gaming_game.UpdateData((o) =>
        {
            // Until Trending_date_change days after launch, trending rises by Trending_grow per
            // unit of delta_time; after that it falls by Trending_decrease. The result is clamped
            // to 0–100. Example: 50 with grow 4 and delta 1 gives 54. Only launched,
            // not-yet-retired games are updated.
            o.Trending_current = Mathf.Clamp(o.Trending_current + delta_time * (current_date > o.Launch_date + o.Trending_date_change ? (-o.Trending_decrease) : o.Trending_grow), 0, 100);
        }, (o) => { return o.Launch_date <= current_date && o.Retire_date > current_date; });

        // Runs after the trending update, so a game that drops to 20 or below today is retired
        // today. The strict Launch_date < current_date spares games that launch today.
        DAOExcel.Gaming_game.UpdateData((o) =>
         {
             o.Retire_date = current_date;
         }, (o) => { return o.Launch_date < current_date && o.Retire_date > current_date && o.Trending_current <= 20; });
	}
    //metodo que actualiza las consolas segun la fecha actual, el dia y el savegame
    private static System.Collections.IEnumerator UpdateConsoles(int day, float current_day, int savegame)
    {

        //New consoles announced
        var consoles = new Gaming_platforms();
        // Each stage picks platforms whose event date falls in [day, day + 1) and passes the field
        // name that CheckConsolesState branches on. Only the announce stage generates games.
        consoles.FillData((o) => { return o.Anounce_date >= day && o.Anounce_date < day + 1; });
        CheckConsolesState(consoles, day, current_day, "anounce_date", "alert_new_console_anounced", true, savegame);
        yield return null;

        //New consoles launches
        consoles = new Gaming_platforms();
        consoles.FillData((o) => { return o.Launch_date >= day && o.Launch_date < day + 1; });
        // The launch stage only passes its field name; the platform's games were already created
        // when it was announced.
        CheckConsolesState(consoles, day, current_day, "launch_date", "alert_new_console_out", false, savegame);
        yield return null;
		
        //consoles retired
        consoles = new Gaming_platforms();
        // Retire announcements produce the countdown notification in CheckConsolesState.
        consoles.FillData((o) => { return o.Anounce_retire_date >= day && o.Anounce_retire_date < day + 1; });		
        CheckConsolesState(consoles, day, current_day, "anounce_retire_date", "alert_retire_console_anounced", false, savegame);
        yield return null;

        //consoles retired
        consoles = new Gaming_platforms();
        // Retirement forces every still-live game of that platform in this savegame to retire
        // today.
        consoles.FillData((o) => { return o.Retire_date >= day && o.Retire_date < day + 1; });
        CheckConsolesState(consoles, day, current_day, "retire_date", "alert_retire_console", false, savegame);     
        yield return null;
    }
    
    //metodo que recupera el nombre del modelo de la consola
    public static string getConsoleModel(string platf)
    { 
        // Builds the locale key "console_name_" plus the lower-cased platform name.
        return LocaleManager.getLiteral("console_name_" + platf.ToLower());
    }
    
    public static string getConsoleBrand(string platf)
    {
        // Builds the locale key "console_brand_" plus the lower-cased platform name.
        return LocaleManager.getLiteral("console_brand_" + platf.ToLower());
    }

		
    //metodo que retorna el nombre completo de una consola pasada como variable
    //este metodo se debe deprear. posiblemente obtener el nombre de la consola desde base de datos
    public static string getConsoleFullName(string platf)
    {
        // ConsoleB1G2 is shown by its model name only, with no brand in front.
        if (platf == "ConsoleB1G2")
        {
            return getConsoleModel(platf);
        }
        return getConsoleBrand(platf) + " " + getConsoleModel(platf);
    }
    
    //Este metodo depreable tiene como proposito el relacionar el genero con su nombre
    public static string getGenreName(GamingGameGenre genre)
    {
        // The key uses the lower-cased member name; for example, GraphicalAdventure becomes
        // game_genre_graphicaladventure.
        return LocaleManager.getLiteral("game_genre_" + genre.ToString().ToLower());
    }
    //metodo que chequea si las consolas estan activas segun la fecha y dia 
	private static void CheckConsolesState(Gaming_platforms consoles, int day, float current_day, String db_field, String message, bool generate_games, int savegame)
	{

		Gaming_platform cons = null;
		// Handles each platform of the batch in order; db_field decides which of the branches
		// below apply.
		for (int i = 0; i < consoles.Count; i++)
		{
			cons = consoles[i];
			if(generate_games)
			{
				// Announced platforms get their launch games here. Passing cons_traction 0 makes
				// the trending multiplier in GenerateNewRandomgame 0.5. The agenda row is placed
				// on the platform's launch day.
				GenerateConsoleGames(cons, current_day, savegame, 0f);
                Engine.Get().agendaDAO.InsertNewRow((int)cons.Launch_date, (int)current_day, "_agenda_new_platform", YoutubersEnums.AgendaDAORowType.release_platform, cons.Id.ToString());
            }
			
			if (db_field == "retire_date")
			{
				// Retires, as of today, every game of this platform in this savegame whose retire
				// date lies later.
				DAOExcel.Gaming_game.UpdateData((o) => { o.Retire_date = current_day;	}, 
			    (o) => { return o.Id_savegame == savegame && o.Retire_date > current_day && o.Id_platform == cons.Id; });				
			}
			if (db_field == "anounce_retire_date")
			{
                UINotification.Data data = new UINotification.Data(UINotification.EType.NEWS);
                data.title = LocaleManager.getLiteral("_notification_console_remove_title");
				
                data.sprite = GamingPlatformDAO.GetPlatformImage(cons);
                // The countdown target is the end of the announcement day, day + 1, so resting
                // starts as the fraction of that day still left.
                float dia_evento = (day + 1);
                data.resting = (day + 1) - Engine.Get().current_day;
                data.des = LocaleManager.getLiteral("_notification_console_remove_desc", "console_name", getConsoleModel(cons.Name), "time_discount", LocaleManager.formatTimeLeft(data.resting));

                data.waitTime = 0;
                data.on_top = false;
                data.type = UINotification.EType.NEWS;
                data.color = UINotification.eventcolor.yellow; //Color yellow
				
                // Hides the box once the engine day reaches the target. Otherwise the text is
                // refreshed only while time is running and no popup is open.
                data.UpdateCallback = (UINotificationBox box) =>
                {
                    float resting = dia_evento - Engine.Get().current_day;
                    if (dia_evento <= Engine.Get().current_day)
                    {
                        box.HideNotification();
                    }
                    else if (Engine.Get().SpeedFactor > 0f && Engine.Get().seconds_per_day > 0f && !UIController.instance.IsTherePopupVisible())
                    {
                        data.resting = (day + 1) - Engine.Get().current_day;
                        box.subjectDescription.text = LocaleManager.getLiteral("_notification_console_remove_desc", "console_name", getConsoleModel(cons.Name), "time_discount", LocaleManager.formatTimeLeft(resting));
                    }                   
                };

				// Makes the store open on consoles and queues a shop action at the closest
				// computer that is free and part of a complete group. If none qualifies, the
				// notification is only hidden.
				data.callback = (UINotificationBox ubox) =>
                {                    

					UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Consoles;
                    TComputer pc = (TComputer)Game.instance.GetCloser(Game.instance.player[0], typeof(TComputer), delegate (TObject obj)
                    {
                        return !obj.isBeingUsed && Game.instance.IsComputerFree((TComputer)obj,Game.instance.player[0]) && Game.instance.IsPCGroupComplete(obj.GetGroup());
                    });

                    if (pc != null)
                    {
                        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0], pc));
                    }
                    ubox.HideNotification();                    
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(data);				
			}
		}
	}
    //metodo que genera juegos segun la consola, la fecha y el savegame
	private static void GenerateConsoleGames(Gaming_platform cons, float current_date, int savegame, float cons_traction = -1.0f)
	{
        // Produces MathFuncs.RandomRange(1, 4) games for the platform, each with its own random
        // genre; the platform genre is excluded.
        List<Gaming_genre> genres = Generes.FindAll(t => t.Id != GamingGameLibraryDAO.IdGamingPlatformGenre);
		int rand = MathFuncs.RandomRange(1, 4);
		for (int j = 0; j < rand; j++)
		{
			GenerateNewRandomgame(cons, current_date, genres, savegame, true, cons_traction);
		}
	}
    //metodo que retorna un nombre aleatorio de juego segun el genero
	public static string getRandomName(int genre)
	{
        // Negative genres fall back to 0, which the filter below treats as the generic genre.
        if(genre < 0)
        {
            genre = 0; //Generic genre
        }
	
        //Posible names for generation
        List<Gaming_name_generation> posiblenames;
        Gaming_name_generation randomname;

        //The lenght of the name
        int name_lenght = MathFuncs.RandomRange(0, 10);
        if (name_lenght > 6)
        {
            name_lenght = 3;
        }
        else
        {
            name_lenght = 2;
        }

        //Name of the identification
        string name = string.Empty;

        //Lenght name_lenght, pick the names for the names
        for (int i = 0; i < name_lenght; ++i)
        {       
            //Gamer all the names that pass this filter
            posiblenames = GenerationNames.FindAll(gn=>gn.Position == i+1 && (gn.Genre == 0 || gn.Genre == genre));

            //With a an option name for this position
            if (posiblenames.Count > 0)
            {
                //Select in the row a random name from the list
                randomname = posiblenames[UnityEngine.Random.Range(0, posiblenames.Count)];              

                //If is not the firts name, we need to concatencate
                if (name != string.Empty)
                {
                    name += " ";
                }

                name += randomname.Name;
            }            
        }
                
        // Title-cases the result using the current culture.
        name = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(name); 
        return name;		
	}
    //metodo que retorna una consola de trending 
	public static float getConsoleTrending(Gaming_platform platf, float current_date)
	{					
		//The max value for a game. 
		float trending_max = 100.0f;
		float trending_min = 30.0f;
		//TRENDING constant of the trending between the max and min value.
		float trending_constant = 0.3f;
		float trending_value = 0.0f;
        // This 0 is replaced below: the retire branch resets it to 0 only when the platform's age
        // is negative.
        if (platf.Launch_date > current_date)
		{
			trending_value = 0;
		}
		// With a retire date, the age is scaled to the lifespan times 750, and the curve 100 /
		// x^0.3 + 30 decays toward its end value. At x = 750 that is about 100 / 7.29 + 30 ≈ 43.7,
		// which becomes 0.437.
		if (platf.Retire_date >= 0) //If is retire date its disting from -1 default value.
		{
            float platfAge = current_date - platf.Launch_date;
            if (platfAge < 0)
            {
                platfAge = 0;
                trending_value = 0;
            }
            else
            {
                float theoriticalRetire = platf.Retire_date;
                // Retire dates above 90000 are treated as open-ended: the lifespan is stretched to
                // reach 600 days past today, so the value keeps decaying slowly.
                if (theoriticalRetire > 90000.0f ) { //The platform retire date is +-99999
                    theoriticalRetire = current_date + 600; //Making decay with the journey                            
                }
                platfAge /= (theoriticalRetire - platf.Launch_date);
                platfAge *= 750; //Default R is 600
                trending_value = trending_max / Mathf.Pow(platfAge,(trending_constant)) + trending_min; //60.477f; 300 == 28
                trending_value /= 100f;
            }
			
		} else {
			// Without a retire date the age is inverted, so the value rises over time. For 120
			// days: 12000 / 120 = 100, then 100 / 100^0.3 + 30 ≈ 55.1, which becomes 0.551.
			float platfAge = 12000 / (current_date - platf.Launch_date);
            trending_value = trending_max / Mathf.Pow(platfAge, (trending_constant)) + trending_min; //60.477f;
            trending_value /= 100f;
		}
        // Since 2 * t / 100 * 0.5 equals t / 100, this computes (curve * 1.5 + traction / 100) /
        // 2. Example: curve 0.437 and traction 50 give (0.656 + 0.5) / 2 ≈ 0.578.
        return (trending_value * 1.5f + 2 * getTimelyTraction(platf, current_date) / 100.0f * 0.5f) / 2.0f;
	}

	public static int GetCurrentTrending(Gaming_game game, float current_date)
	{
		// Gives a three-level indicator from current trending. Thresholds are 40 and 0 during the
		// growth phase and 70 and 50 after Trending_date_change; a game not yet launched gives 0.
		float delta = current_date - game.Launch_date;
		if (delta <= 0) { return 0; }
		if (delta > game.Trending_date_change) {
			if (game.Trending_current > 70) { return 1; }
			if (game.Trending_current > 50) { return 0; }
			return -1;
		} else {
			if (game.Trending_current > 40) { return 1; }
			if (game.Trending_current > 0) { return 0; }
			return -1;
		}
	}

    public static int getNumStarsRating(long rating)
    {
    	// Integer-halves the rating and raises 0 to 1. For example, 7 gives 3, 10 gives 5, and 0
    	// or 1 give 1.
    	int ss = (int)Mathf.Floor((int)rating/2);
    	if(ss == 0){ss = 1;}
    	return ss;
    }

    //metodo que genera un gaming game con todos los parametros aleatorios y las microvideos
    public static Gaming_game GenerateNewRandomgame(Gaming_platform cons, float current_date, List<Gaming_genre> genres, int savegame, bool is_console_launch = false, float cons_traction = -1.0f)
    {
    	Gaming_game item = new Gaming_game();
    	
        //Set the generation caracteristics
		int rand_genre = MathFuncs.RandomRange(0, genres.Count);
		// genres must not be empty; the index comes from MathFuncs.RandomRange(0, genres.Count).
		item.Id_genre = genres[rand_genre].Id;    	        
    	item.Name = MathFuncs.toTitleCase(GamingGameLibraryDAO.getRandomName((int)item.Id_genre));                
    	item.Id_platform = cons.Id;        
        item.Id_company = cons.Id_company;
        // Hype and rating come from MathFuncs.NormalizedRandom and are clamped to 0–10. For hype
        // of 7 or more, a second roll of 7 or above picks the draw from 0 to 8; any other roll
        // picks the draw that starts at 5.
        item.Hype = Mathf.Clamp(MathFuncs.NormalizedRandom(0, GamingGameLibraryDAO.IdGamingPlatformGenre, 4), 0, 10);
        if (item.Hype >= 7)
        {
            int choice2 = MathFuncs.RandomRange(0, 11);
            if (choice2 >= 7)
            {
                item.Rating = Mathf.Clamp(MathFuncs.NormalizedRandom(0, 8, 4), 0, 10);
            }
            else
            {
                item.Rating = Mathf.Clamp(MathFuncs.NormalizedRandom(5, GamingGameLibraryDAO.IdGamingPlatformGenre, 4), 0, 10);
            }
        }
        else
        {
            item.Rating = Mathf.Clamp(MathFuncs.NormalizedRandom(0, GamingGameLibraryDAO.IdGamingPlatformGenre, 4), 0, 10);
        }
		
		//Jumping shard parameters
		JumpingSharkGrafData data = JumpingSharkGrafData.getRandomShark();		
		// The trending shape comes from a random JumpingSharkGrafData: a growth ramp, a decrease
		// ramp and the day offset where growth turns into decline.
		item.Trending_grow = data.growing_ramp;
		item.Trending_decrease = data.decrease_ramp;
		item.Trending_date_change = data.jumping_shark_time;

        // Games are announced today and launch GameLaunchDelay days later. Retire is set 20000
        // days ahead, so in practice games retire through UpdateGames when trending reaches 20 or
        // when their platform retires.
        item.Anounce_date = current_date;
        item.Launch_date = current_date + GameLaunchDelay;
        item.Retire_date = current_date + (20000);
    	
		item.Id_savegame = savegame;
        // A negative cons_traction means the platform's stored Traction is used.
        if (cons_traction < 0f)
        {
            cons_traction = cons.Traction;
        }
        // The start is clamp(starting_value + (Rating - 5) * 2), scaled by a factor from 0.5 to
        // 1.0 that depends on traction. Example: starting_value 40, rating 8 and traction 60 give
        // 46 * 0.8 = 36.8.
        item.Trending_start = Mathf.Clamp(data.starting_value + (item.Rating - 5) * 2, 0f, 100f) * ((cons_traction/100.0f) * 0.5f + 0.5f);
        // Ratings below 5 slow the growth ramp. If the ramp goes negative it is set to 0, and the
        // growth phase is shortened by 2 days, but never below 0.
        item.Trending_grow += (item.Rating-5);
        if (item.Trending_grow < 0) {
            item.Trending_grow = 0;
            item.Trending_date_change -= 2;
            if (item.Trending_date_change < 0) {
                item.Trending_date_change = 0;
            }
        }
		item.Trending_current = Mathf.Clamp(item.Trending_start, 0, 100);
		item.Trending_start = Mathf.Clamp(item.Trending_start, 0, 100);			
        
        // Mobile games take any mobile price. Console games alternate through lastGameCheap: when
        // the flag is set they draw from index 3 upward, otherwise from indices starting at 0.
        if(cons.Is_mobile == 1)
        {
            item.Price = prices_mobile[MathFuncs.RandomRange(0, prices_mobile.Length)];
        } else {
           
            if (lastGameCheap) {
                item.Price = prices_console[MathFuncs.RandomRange(3, prices_console.Length)];
            } else {
                 item.Price = prices_console[MathFuncs.RandomRange(0, 3)];
            }
            lastGameCheap = !lastGameCheap;
			

        } 

		// Starts one zero counter for each VideoMaker.VideoType.
		item.Num_types_video_done = MathFuncs.stringArrayInit(0,EnumUtil.GetLength<VideoMaker.VideoType>());		

        // Replaces the savegame argument with the engine's current savegame just before saving, so
        // the stored value always comes from the engine.
        item.Id_savegame = Engine.GetSavegame();
        item.Save();
        
        return item;
    }
    
	//metodo que retorna un gaming_game por el id solicitado
	public static Gaming_game GetGameForID(int id)
	{
        // No catch here, so a failed lookup throws to the caller, unlike the long overload.
        return DAOExcel.Gaming_game.getByid(id);
	}
    //metodo que decide si el juego esta retirado segun la fecha actual
	public bool isGameRetired(Gaming_game game, float current_day)
	{
		// A game counts as retired on its retire day, while the active-game queries still include
		// that day.
		if (current_day >= game.Retire_date)
		{
			return true;
		}
		return false;
	}
	
	public static int GetEditionPrice (Gaming_game _game)
	{
		// Uses the same discount factor as GetConsolePrice, with no depreciation and no minimum.
		// Example: 59.99 * 0.75 = 44.99, which rounds to 45.
		if(Game.instance == null || Game.instance.loading)
			return Mathf.RoundToInt (_game.Price);
		
		float talentoffpricefactor = 0f, publishersconsoleoffpricefactor = 0f;
		
		if(Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.OffPrice))
			talentoffpricefactor = Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.OffPrice)/100f;
		
		if(CompanyDAO.getCompanyLevel((int)_game.Id_company) >= (int)CompanyDAO.Estados.Contrato)
		{
			//15% off by being a publisher			
			publishersconsoleoffpricefactor = 0.15f;
		}				
		
		var priceFactor = 1f+ Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices) - talentoffpricefactor - publishersconsoleoffpricefactor;
        return Mathf.RoundToInt (_game.Price * priceFactor);
	}
    
	///<summary>
	/// Converteix el genereID de la base de dades en el Sprite assiciat.
	/// </summary> 
	/// <param name="genereID"> ID del genereID de la base de dades amb el que busquem</param>
	/// <returns>El sprite del genereID especificat</returns>
	public static Sprite GetGenereSprite(long genereID)
	{	
		
		// The id is cast to GamingGameGenre, and the member name is the sprite key. An id outside
		// the enum gives a numeric name, which is never found.
		GamingGameGenre genre = (GamingGameGenre)genereID;
		// Loads every sprite in the folder once and caches it by asset name; two assets with the
		// same name would make Dictionary.Add throw.
		if(genereSprites == null)
		{
			genereSprites = new Dictionary<string, Sprite> ();
			var sprArray = Resources.LoadAll<Sprite> ("Generes/Iconos generos");
			for(int i = 0; i < sprArray.Length; i++)
			{
				genereSprites.Add(sprArray[i].name, sprArray[i]);
			}
			Resources.UnloadUnusedAssets();
		}
		
		if(genereSprites.ContainsKey (genre.ToString()))
		{
			return genereSprites[genre.ToString()];
		}
		else
		{
			// A missing sprite is logged as an error and null is returned.
			Debug.LogError ("genere sprite not found: "+genre.ToString());
		}
		
		//Si llegamos hasta aqui algo va mal 
		return null;
	}




    	
    //Conseguimos el numero conmpleto de juegos comprados
    public static int GetOwnedGamesCount()
    {
        Gaming_game_owneds all = new Gaming_game_owneds();
        // Counts owned rows in Purchased state.
        all.FillData(delegate (Gaming_game_owned o) { return o.Purchasestate == (long)StoreDAO.PuchaseState.Purchased; });
        return all.Count;
    }
	
    //Consguimos de los juegos comprados los que no tenemos instalados
    public static Gaming_games GetOwnedGames(int limit = -1)
    {
        //Obtenemos la lista de juegos pertenecientes a GameOwned
        Gaming_game_owneds list = new Gaming_game_owneds();
        // Sorts owned rows newest first by descending owned Id and passes limit to FillData;
        // callers that want every game pass -1.
        list.FillData(delegate(Gaming_game_owned o) { return o.Purchasestate == (long)StoreDAO.PuchaseState.Purchased; }, 
            delegate (Gaming_game_owned x, Gaming_game_owned y) { return y.Id.CompareTo(x.Id); },
         limit);

        //Rellenamos los juegos
        Gaming_games olist = new Gaming_games();

        foreach (Gaming_game_owned go in list)
        {
            // Maps each owned row to its game through Id_game, so the list holds game rows, whose
            // Ids the not-owned queries exclude.
            olist.Add(DAOExcel.Gaming_game.getByid(go.Id_game));
        }

        return olist;
    }
	//Conseguimos de los juegos comprados los que no tenemos instalados
    public static Gaming_games GetOwnedGames(int start, int limit)
    {
        //Obtenemos la lista de juegos pertenecientes a GameOwned

        Gaming_game_owneds list = new Gaming_game_owneds();
        list.FillData(delegate(Gaming_game_owned o) { return o.Purchasestate == (long)StoreDAO.PuchaseState.Purchased; }, 
            delegate (Gaming_game_owned x, Gaming_game_owned y) { return y.Id.CompareTo(x.Id); });

        // Shrinks the page to what remains. Example: 10 rows with start 8 and limit 5 give limit
        // 2, so rows 8 and 9 are returned. A start at or past the end returns an empty list.
        if (list.Count < start + limit)
        {
            limit = list.Count - start;
        }
        Gaming_games olist = new Gaming_games();

        if (list.Count > 0 && list.Count > start && list.Count >= start + limit)
        {

            //Rellenamos los juegos
            var sublist = list.GetRange(start, limit);
            foreach (Gaming_game_owned go in sublist)
            {
                olist.Add(DAOExcel.Gaming_game.getByid(go.Id_game));
            }
        }
        return olist;
    }

    //Conseguimos los juegos activos que no tenemos instalados
    public static Gaming_games GetActiveNotOwnedGamesForOwnedConsoles()
    {
        Gaming_games olist = new Gaming_games();
        Gaming_platforms_owneds consoles = GamingPlatformDAO.GetPlatformsOwned();
        // The id lists start with 0 and -1, so they are never empty strings even when nothing is
        // owned.
        StringBuilder consoleIDS = new StringBuilder("0");
        foreach (var console in consoles)
        {                        
            consoleIDS.Append(",");
            consoleIDS.Append(console.Id_platform);
        }
      
        Gaming_games ol = GetOwnedGames(-1); 
        StringBuilder ownsIds = new StringBuilder("-1");
        for (int i = 0; i < ol.Count; i++)
        {              
            ownsIds.Append(",");
            ownsIds.Append(ol[i].Id);               
        }
                        
        //Obtenemos los juegos disponibles
        olist.FillData(delegate (Gaming_game o) 
        {   
            // Keeps live games of the current savegame on owned platforms that the player does not
            // own yet. The id strings are turned into text again for each game the predicate
            // checks.
            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) && 
                    DAOExcel.valueInList(o.Id_platform, consoleIDS.ToString()) && 
                    o.Launch_date <= Engine.Get().current_day && 
                    o.Retire_date >= Engine.Get().current_day && 
                    o.Id_savegame == Engine.GetSavegame(); 
        });
       
        return olist;
    }

    //Consguimos los juegos actvos disponibles para comprar 
    public static Gaming_games GetActiveNotOwnedGamesForCompany(int idCompany)
    {
        Gaming_games olist = new Gaming_games();

        Gaming_games ol = GetOwnedGames(-1);            
        StringBuilder ownsIds = new StringBuilder("-1");
        for (int i = 0; i < ol.Count; i++)
        {              
            ownsIds.Append(",");
            ownsIds.Append(ol[i].Id);               
        }
                        
        //Obtenemos los juegos disponibles
        olist.FillData(delegate (Gaming_game o) 
        {   
            // Not-owned, live games of one company; SendCompanyPresent picks its gift from this
            // list.
            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) && 
                    o.Id_company == idCompany && 
                    o.Launch_date <= Engine.Get().current_day && 
                    o.Retire_date >= Engine.Get().current_day;                    
        });
       
        return olist;
    }

    //Consguimos los juegos actvos disponibles para comprar 
    public static Gaming_games GetActiveNotOwnedGames()
    {
        Gaming_games olist = new Gaming_games();

        Gaming_games ol = GetOwnedGames(-1);            
        StringBuilder ownsIds = new StringBuilder("-1");
        for (int i = 0; i < ol.Count; i++)
        {              
            ownsIds.Append(",");
            ownsIds.Append(ol[i].Id);               
        }
        
         //Obtenemos los juegos disponibles de las consolas
        Gaming_platforms pforms = new Gaming_platforms();
		// Only platforms that have launched and retire more than 10 days from now count, so games
		// on platforms about to retire leave this list early. Service platforms are left out.
		pforms.FillData(delegate (Gaming_platform o) 
		{   
			return o.Launch_date <= Engine.Get().current_day && 
			o.Retire_date > Engine.Get().current_day+10.0f && o.Platform_type != (long)Gaming_platform.TypeofPlatform.Service; 
		});
        
        // If no platform qualifies, the platform filter is dropped rather than returning nothing.
        if (pforms.Count > 0)
        {
            string idsConsoles = string.Empty;
            for (int i = 0; i < pforms.Count; i++)
            {
                if (i != 0)
                {
                    idsConsoles += ",";
                }
                idsConsoles += pforms[i].Id;
            }
			
	        //Obtenemos los juegos disponibles
	        olist.FillData(delegate (Gaming_game o) 
	        {   
	            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) && 
	                    DAOExcel.valueInList(o.Id_platform, idsConsoles) && 
	                    o.Launch_date <= Engine.Get().current_day && 
	                    o.Retire_date >= Engine.Get().current_day; 
	        });
        }
        else
        {   
        //Obtenemos los juegos disponibles
	        olist.FillData(delegate (Gaming_game o) 
	        {   
	            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) && 
	                    o.Launch_date <= Engine.Get().current_day && 
	                    o.Retire_date >= Engine.Get().current_day; 
	        });
        }

        return olist;
    }

    //Consguimos los juegos actvos disponibles para comprar 
    public static Gaming_games GetCommingNotOwnedGames()
    {
        Gaming_games olist = new Gaming_games();

        Gaming_games ol = GetOwnedGames(-1);            
        StringBuilder ownsIds = new StringBuilder("-1");
        for (int i = 0; i < ol.Count; i++)
        {              
            ownsIds.Append(",");
            ownsIds.Append(ol[i].Id);               
        }
        
         //Obtenemos los juegos disponibles de las consolas
        Gaming_platforms pforms = new Gaming_platforms();
		pforms.FillData(delegate (Gaming_platform o) 
		{   
			// Platforms that launched by today count, with no retire check; Service platforms are
			// left out.
			return o.Launch_date <= Engine.Get().current_day && o.Platform_type != (long)Gaming_platform.TypeofPlatform.Service; 
		});
        
        // Returns not-owned games launching today or later on those platforms. If no platform
        // qualifies, the platform filter is dropped.
        if (pforms.Count > 0)
        {
            string idsConsoles = string.Empty;
            for (int i = 0; i < pforms.Count; i++)
            {
                if (i != 0)
                {
                    idsConsoles += ",";
                }
                idsConsoles += pforms[i].Id;
            }
	        //Obtenemos los juegos disponibles
	        olist.FillData(delegate (Gaming_game o) 
	        {   
	            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) && 
	                    DAOExcel.valueInList(o.Id_platform, idsConsoles) && 
	                    o.Launch_date >= Engine.Get().current_day; 
	        });
        }
        else
        {   
        //Obtenemos los juegos disponibles
	        olist.FillData(delegate (Gaming_game o) 
	        {   
	            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) &&
	                    o.Launch_date >= Engine.Get().current_day; 
	        });
        }

        return olist;
    }

    //Consguimos los juegos actvos disponibles para comprar 
    public static Gaming_games GetNotOwnedGames()
    {
        Gaming_games olist = new Gaming_games();

        Gaming_games ol = GetOwnedGames(-1);            
        StringBuilder ownsIds = new StringBuilder("-1");
        for (int i = 0; i < ol.Count; i++)
        {              
            ownsIds.Append(",");
            ownsIds.Append(ol[i].Id);               
        }
                        
        //Obtenemos los juegos disponibles
        olist.FillData(delegate (Gaming_game o) 
        {   
            // Not-owned games in the inclusive live window on any platform.
            return !DAOExcel.valueInList(o.Id, ownsIds.ToString()) && 
                    o.Launch_date <= Engine.Get().current_day && 
                    o.Retire_date >= Engine.Get().current_day; 
        });       

        return olist;
    }

}
