// The host's part of the scenes: the objects that each scene file would hold, built through the
// engine stand-in the way Unity loads a scene (every field set before any Awake).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These values are shared by MatchController's bets field and the bet button names.
    /// Host.StartFriendsMatch finds a button by "Bet " plus the bet, so a bet not listed here has
    /// no button to click.
    /// </summary>
    public static readonly int[] Bets = { 100, 500, 1000 };

    public static void Register()
    {
        // The names must match the ones the host loads and waits for: Program loads "0 - Login",
        // and Host waits on "1 - Home" and "2 - Game" as the active scene.
        EngineHost.RegisterScene("0 - Login", Login);
        EngineHost.RegisterScene("1 - Home", Home);
        EngineHost.RegisterScene("2 - Game", Game);
    }

    /// <summary>A new object with the component, under the parent's object.</summary>
    public static T Add<T>(string name, Component parent = null, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        // The active flag is set before parenting. An object added with active false starts
        // hidden, which is how templates and closed panels are made below.
        go.SetActive(active);
        // With no parent the object stays at the root. Passing false keeps the object's local
        // position as given rather than its world position.
        if (parent) go.transform.SetParent(parent.transform, false);
        // Every GameObject already has a Transform, so Add<Transform> returns that existing
        // Transform. Other types are added when absent.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Goes through EngineHost.Set by field name, which reaches private serialized fields such as
    /// "splashScreen" that cannot be assigned directly here.
    /// </summary>
    static void Set(object target, string field, object value) { EngineHost.Set(target, field, value); }

    static Sprite[] Sprites(string prefix, int count)
    {
        // Names each sprite with the prefix and its index, e.g. Sprites("Dice ", 6) gives "Dice 0"
        // to "Dice 5".
        return Enumerable.Range(0, count).Select(i => new Sprite { name = prefix + i }).ToArray();
    }

    static void Language(params (string Key, Text Text)[] pairs)
    {
        var language = Add<LanguageManager>("Language Manager");
        language.arabicFont = new Font { name = "Arabic Font" };
        // Each pair ties a key to the Text it drives. Called with no pairs, as in Login, the list
        // is empty.
        language.lanuageKeyPairs = pairs.Select(p => new LanuageKeyPair { Key = p.Key, TextComponent = p.Text }).ToList();
    }

    static void Login()
    {
        var canvas = Add<Canvas>("Main Canvas");
        // The popup system is given its own canvas as the main UI canvas. Host.LastPopup searches
        // under that canvas for the newest Popup.
        canvas.gameObject.AddComponent<PopupSystem>().mainUICanvas = canvas;

        var splash = Add<SplashScreen>("Splash");
        var splashImage = Add<Image>("Splash Image", splash);
        splashImage.gameObject.AddComponent<AiryUIAnimatedElement>();
        Set(splash, "splashScreen", splashImage.gameObject.AddComponent<AiryUIAnimationManager>());
        // Four sprites named "0" to "3".
        Set(splash, "atlas", new SpriteAtlas { sprites = Sprites("", 4) });

        var audio = Add<AudioManager>("Audio Manager");
        // Music and effects use two separate sources on the same object. Program prints the music
        // clip's name once the splash ends.
        audio.musicAudioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.sfxAudioSource = audio.gameObject.AddComponent<AudioSource>();
        Add<InternetConnectionChecker>("Internet Connection Checker");
        Add<CoroutineHandler>("Coroutine Handler");
        Add<AnalyticsManager>("Analytics Manager");
        Add<IAPManager>("IAP Manager");

        var match = Add<MatchController>("Match Controller");
        // The bet panel starts hidden under the match controller. One button per entry of Bets is
        // placed in it, so the index of a button matches the index of its bet.
        var betPanel = Add<AiryUIAnimationManager>("Friends Bet Panel", match, false);
        Set(match, "friendsBetPanel", betPanel);
        Set(match, "bet_BTNS", Bets.Select(b => Add<Button>("Bet " + b, betPanel)).ToArray());
        Set(match, "bets", Bets);

        var login = Add<LoginController>("Login", Add<Canvas>("Login Canvas"));
        var userName = Add<InputField>("User Name", login);
        var checker = userName.gameObject.AddComponent<ArabicTextChecker>();
        // The checker is tied to the field it fixes and to the field's inner Text. The listener
        // below reruns it on every change of value.
        Set(checker, "inputFieldToFix", userName);
        Set(checker, "textComponent", Add<Text>("Text", userName));
        userName.onValueChanged.AddListener(checker.FixTextComponent);
        Set(login, "userName_INPUT", userName);
        Set(login, "password_INPUT", Add<InputField>("Password", login));
        Set(login, "login_BTN", Add<Button>("Login Button", login));
        Set(login, "facebookLogin_BTN", Add<Button>("Facebook Button", login));
        // Starts disabled; Program waits for it to become enabled before going on.
        login.enabled = false;
        Language();
    }

    static void Home()
    {
        var canvas = Add<Canvas>("Home Canvas");
        var manager = Add<GamesparksManager>("Gamesparks Manager");
        manager.userDisplayName_TXT = Add<Text>("Display Name", canvas);
        manager.userName_TXT = Add<Text>("User Name", canvas);
        manager.matchesPlayed_TXT = Add<Text>("Matches Played", canvas);
        manager.matchesWon_TXT = Add<Text>("Matches Won", canvas);
        manager.winPercentage_TXT = Add<Text>("Win Percentage", canvas);
        manager.accountType_IMG = Add<Image>("Account Type", canvas);
        manager.gems_TXT = Add<Text>("Gems", canvas);
        // Host.Shown reads these texts back by object name ("Coins", "Gems", "Matches Played",
        // ...), taking the last one with that name.
        manager.coins_TXT = Add<Text>("Coins", canvas);
        Set(manager.coins_TXT.gameObject.AddComponent<TextLoading>(), "loading_IMG", Add<Image>("Coins Loading", manager.coins_TXT));

        var shop = Add<Shop>("Shop", canvas);
        // Each button object is named after the Shop field it fills, so the string is both the
        // object's name and the field's name.
        foreach (var button in new[] { "coins5000_BTN", "coins25000_BTN", "coins100000_BTN", "gems50_BTN", "gems200_BTN", "gems500_BTN" })
        {
            Set(shop, button, Add<Button>(button, shop));
        }

        var settings = Add<Settings>("Settings", canvas);
        var sfx = Add<Slider>("Sfx", settings);
        var music = Add<Slider>("Music", settings);
        var muteMusic = Add<Toggle>("Mute Music", settings);
        var muteSfx = Add<Toggle>("Mute Sfx", settings);
        // Listeners are wired in code here, since there is no scene file to hold them.
        sfx.onValueChanged.AddListener(settings.ChangeSfxVolume);
        music.onValueChanged.AddListener(settings.ChangeMusicVolume);
        muteMusic.onValueChanged.AddListener(settings.MuteMusic);
        muteSfx.onValueChanged.AddListener(settings.MuteSfx);
        Set(settings, "sfxSlider", sfx);
        Set(settings, "musicSlider", music);
        Set(settings, "muteMusic_TOGGLE", muteMusic);
        Set(settings, "muteSfx_TOGGLE", muteSfx);
        foreach (var language in new[] { "en", "ar" })
        {
            // The foreach variable is new on each pass, so each button's lambda passes its own
            // language code.
            Add<Button>("Language " + language, settings).onClick.AddListener(() => settings.ChangeLanguage(language));
        }
        Add<Button>("Facebook Page", settings).onClick.AddListener(settings.GoToFacebookPage);
        Add<Button>("Mail", settings).onClick.AddListener(() => settings.OpenMail("support@example.com"));

        Add<GameReview>("Game Review");
        Add<Button>("Share", canvas).onClick.AddListener(Add<SocialSharing>("Social Sharing").ShareGame);
        Add<Button>("Facebook Share", canvas).onClick.AddListener(() => GamesparksManager.Instance.ShareGameOnFacebook());
        var loading = Add<LoadingPanel>("Loading Panel", canvas);
        var loadingMenu = Add<AiryUIAnimationManager>("Menu", loading, false);
        Set(loading, "loadingMenu", loadingMenu);
        Set(loading, "loading_TXT", Add<Text>("Text", loadingMenu));
        loading.loading_IMG = Add<Transform>("Spinner", loadingMenu);
        // Three animated effect elements start hidden under the home canvas and are handed to the
        // background as a list.
        Add<BackgroundEffect>("Background").animatedEffects = Enumerable.Range(0, 3).Select(i => Add<AiryUICustomAnimationElement>("Effect " + i, canvas, false)).ToList();

        var friends = Add<GameFriendsController>("Friends Panel", canvas);
        // The slot is hidden and given to the friends controller as its prefab, so it serves as a
        // template.
        var slot = Add<FriendSlot>("Friend Slot", friends, false);
        slot.displayName_TXT = Add<Text>("Name", slot);
        slot.onlineState = new GameObject("Online");
        // SetParent without a second argument keeps the world position. For a new object at the
        // origin this matters only if the parent has moved.
        slot.onlineState.transform.SetParent(slot.transform);
        slot.play_BTN = Add<Button>("Play", slot);
        Set(friends, "friendSlotPrefab", slot);
        Set(friends, "friendsContent", Add<Transform>("Content", friends));
        var playerSlot = Add<PlayerSlot>("Player Slot", friends);
        playerSlot.add_BTN = Add<Button>("Add", playerSlot);
        Add<Text>("Label", playerSlot.add_BTN);
        Language(("Friends", Add<Text>("Friends Title", friends)));
    }

    /// <summary>The track: 52 squares round a 13 by 13 square, anticlockwise from the bottom left.</summary>
    static Vector3 Ring(int i)
    {
        // k runs from -6.5 to 5.5 along a side. For example, i = 0 gives (-6.5, -6.5), i = 13
        // gives (6.5, -6.5) and i = 20 gives (6.5, 0.5). Indices of 52 and above fall into the
        // default case on the left side.
        float k = i % 13 - 6.5f;
        switch (i / 13)
        {
            case 0: return new Vector3(k, -6.5f);
            case 1: return new Vector3(6.5f, k);
            case 2: return new Vector3(-k, 6.5f);
            default: return new Vector3(-6.5f, -k);
        }
    }

    static AiryUIAnimatedElement EmojiBubble(string name, Component seat)
    {
        var bubble = Add<AiryUIAnimatedElement>(name, seat, false);
        Add<Image>("Image", bubble, false);
        Add<Text>("Text", bubble, false);
        return bubble;
    }

    static void Game()
    {
        var canvas = Add<Canvas>("Game Canvas");
        var board = Add<GameTable>("Board");
        var game = Add<GameManager>("Game Manager");
        Set(game, "duelStart_TXT", Add<AiryUIAnimatedElement>("Duel Start", canvas, false));

        for (int i = 0; i < 52; i++)
        {
            var square = Add<GlobalWayPoint>("Square " + i, board);
            square.transform.position = Ring(i);
            // Squares 0 and 8 of each side are star squares: 0, 8, 13, 21, 26, 34, 39 and 47,
            // eight in all.
            square.StarWayPoint = i % 13 == 0 || i % 13 == 8;
            // At 0.8 on a spacing of 1 unit, neighbouring squares' colliders leave a gap between
            // them.
            square.gameObject.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
            for (int c = 0; c < 4; c++)
            {
                // Corners sit at ±0.25: c = 0 top left, 1 top right, 2 bottom left, 3 bottom
                // right.
                Add<TokenCorner>("Corner " + c, square).transform.localPosition = new Vector3(c % 2 == 0 ? -0.25f : 0.25f, c < 2 ? 0.25f : -0.25f);
            }
        }

        var paths = new Transform[4];
        var bases = new Transform[4];
        for (int c = 0; c < 4; c++)
        {
            paths[c] = Add<Transform>((PlayerColors)c + " Path", board);
            // The square just before the colour's start square: 51 for colour 0 and 12 for colour
            // 1.
            Vector2 homeEntry = Ring((13 * c + 51) % 52);
            for (int i = 0; i < 57; i++)
            {
                // Points 0 to 50 are the ring squares counted from square 13c. Points 51 to 56
                // lead in from the home entry toward the centre at fractions 1/6.5 to 6/6.5, so
                // the last point stops short of the centre. For colour 1, point 0 is square 13 and
                // point 50 is square 11.
                Add<WayPoint>("Point " + i, paths[c]).transform.position = i < 51 ? Ring((13 * c + i) % 52) : (Vector3)Vector2.Lerp(homeEntry, Vector2.zero, (i - 50) / 6.5f);
            }
            bases[c] = Add<Transform>((PlayerColors)c + " Base", board);
            // Each base sits at 1.4 times the colour's start square, outside the track's corner;
            // colour 0's base is at (-9.1, -9.1).
            bases[c].position = new Vector3(Ring(13 * c).x * 1.4f, Ring(13 * c).y * 1.4f);
            for (int t = 0; t < 4; t++)
            {
                // The integer division t / 2 makes rows: t = 0 is (-0.5, -0.5), 1 is (0.5, -0.5),
                // 2 is (-0.5, 0.5) and 3 is (0.5, 0.5).
                Add<Transform>("Spot " + t, bases[c]).localPosition = new Vector3(t % 2 - 0.5f, t / 2 - 0.5f);
            }
        }
        // Paths 0 to 3 go to blue, green, yellow and red, the same order as the colours given to
        // the colour manager below.
        game.blueWayPointsParent = paths[0];
        game.greenWayPointsParent = paths[1];
        game.yellowWayPointsParent = paths[2];
        game.redWayPointsParent = paths[3];

        var emojis = Add<AiryUIAnimationManager>("Emoji Panel", canvas, false);
        var closeEmoji = Add<Button>("Close Emoji", emojis);
        closeEmoji.onClick.AddListener(emojis.HideMenu);
        var emojiLabels = new List<(string, Text)>();
        foreach (var emoji in new[] { "laugh", "play_fast", "oops", "good_luck" })
        {
            var button = Add<Button>(emoji, emojis);
            // The emoji name is captured per pass, so each button sends its own emoji and then
            // hides the panel.
            button.onClick.AddListener(() => { ChatManager.Instance.SendEmoji(emoji); emojis.HideMenu(); });
            // The laugh button shows an image. The other buttons get a label Text, which is handed
            // to the language manager keyed by the emoji's name.
            if (emoji == "laugh") button.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Emojis/laugh");
            else emojiLabels.Add((emoji, Add<Text>("Label", button)));
        }

        var seats = new List<PlayerController>();
        var sliders = new Slider[4];
        for (int s = 0; s < 4; s++)
        {
            var seat = Add<PlayerController>("Seat " + s, canvas);
            Set(seat, "targetGraphics", new[] { Add<Image>("Background", seat) });
            Set(seat, "disabledColor", new Color(0.5f, 0.5f, 0.5f));
            seat.displayName_TXT = Add<Text>("Name", seat);
            seat.bet_TXT = Add<Text>("Bet", seat);
            seat.dice = Add<Image>("Dice", Add<Transform>("Dice Holder", seat));
            seat.animatedDice = seat.dice.gameObject.AddComponent<AiryUICustomAnimationElement>();
            Set(seat, "leftEmoji", EmojiBubble("Left Emoji", seat));
            Set(seat, "rightEmoji", EmojiBubble("Right Emoji", seat));
            var openEmoji = Add<Button>("Open Emoji", seat, false);
            openEmoji.onClick.AddListener(emojis.ShowMenu);
            Set(seat, "openEmoji_BTN", openEmoji);
            // Every seat shares the one close button of the emoji panel, while each seat has its
            // own hidden open button.
            Set(seat, "closeEmoji_BTN", closeEmoji);
            sliders[s] = Add<Slider>("Timer", seat);
            seats.Add(seat);
        }

        Add<AllPlayers>("All Players");
        var colorManager = Add<PlayerColorManager>("Player Color Manager");
        colorManager.playerControls = seats;
        colorManager.colors = new[] { new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 0, 0) };
        var spawner = Add<TokenSpawner>("Token Spawner", board);
        Set(spawner, "tokenPrefab", Resources.Load<GameObject>("Prefabs/Token"));
        Set(spawner, "bases", bases);
        Set(spawner, "tokenSprites", Sprites("Token ", 4));
        Add<TokenMovement>("Token Movement");
        Set(Add<RollManager>("Roll Manager"), "diceSprites", Sprites("Dice ", 6));
        // There are four sliders, one per seat, indexed in seat order. CountDownController picks a
        // player's slider by its seat index.
        Set(Add<CountDownController>("Count Down Controller"), "sliders", sliders);
        Add<BetController>("Bet Controller").topPrize_TXT = Add<Text>("Top Prize", canvas);
        Add<ChatManager>("Chat Manager");
        Add<ConnectedPlayersChecker>("Connected Players Checker");
        var particles = Add<ParticleManager>("Particle Manager");
        Set(particles, "eleminateTokenParticle", Resources.Load<GameObject>("Prefabs/Particles/Eleminate Token"));
        Set(particles, "tokenEleminatedParticle", Resources.Load<GameObject>("Prefabs/Particles/Token Eleminated"));
        Set(particles, "winParticle", Resources.Load<GameObject>("Prefabs/Particles/Win"));
        // The language manager of the game scene receives the emoji labels gathered above.
        Language(emojiLabels.ToArray());
    }
}
