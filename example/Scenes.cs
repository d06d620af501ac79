/*
 * Builds the loading scene and the game scene as callbacks registered with Host under indices 0
 * and 1, each creating GameObjects with their components and then assigning the fields the scripts
 * read. Prefab objects come first and pass through Host.Prefab, so stairs, panels and the
 * leaderboard can reference them. Children are created in the order the scripts index them, and
 * Hidden deactivates the panels that start closed. The helpers stack: Ui adds a RectTransform to
 * Make, Text adds a TextMeshProUGUI with its string, Tmp fetches it, and Blank makes sprites.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The two scenes, built in code as the scene files would hold them: objects, components, field values, tags and
// children in the order the scripts index them. Art is blank placeholder sprites.
public static class Scenes
{
    /// <summary>
    /// Program calls this before loading scene 0, so index 0 must stay the loading scene.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, Loading);
        Host.RegisterScene(1, Game);
    }

    static void Loading()
    {
        var loading = Make("Loading", null, typeof(LoadingScreen));
        // Ui returns the new child object, and GetComponent pulls out the Image that Ui attached
        // to it.
        loading.GetComponent<LoadingScreen>().loadingBar = Ui("LoadingBar", loading, typeof(Image)).GetComponent<Image>();
        Make("AdManager", null, typeof(AdManager));
        Make("Firebase", null, typeof(FirebaseScript));
    }

    static void Game()
    {
        // Prefabs, kept outside the scene.
        var noFunds = Host.Prefab(Ui("NoFundsText", null, typeof(TextMeshProUGUI)));
        // The tag is set on the prefab, so every copy made from it carries the tag too.
        noFunds.tag = "noMoney";
        // The coin prefab is made before the stairs because each stair stores it, and
        // StairManager.MakeStair instantiates that stored object per stair or sets it to null.
        var coin = Host.Prefab(Make("Coin", null, typeof(SpriteRenderer), typeof(Coin)));
        coin.GetComponent<SpriteRenderer>().sprite = Blank(30, 30);
        // Blank(100, 20) is 1 by 0.2 units at the default 100 pixels per unit, so scales 6 and 3
        // give half widths of 3 and 1.5 that StairManager.HalfSize and Player.IsOver use.
        var wideStair = Stair("WideStair", 6, coin);
        var smallStair = Stair("SmallStair", 3, coin);
        var deathEffect = Host.Prefab(Make("DeathEffect", null, typeof(ParticleSystem)));
        // Both sparks get a ParticleSystem and UnscaledParticle; the array goes to
        // HighScoreParticle further down.
        var sparks = new[] { "Spark", "Spark2" }.Select(n => Host.Prefab(Make(n, null, typeof(ParticleSystem), typeof(UnscaledParticle)))).ToArray();
        // The row gets its Name child before Points, then becomes the prefab LeaderboardController
        // copies.
        var scoreRow = Ui("ScoreRow", null);
        Text("Name", scoreRow);
        Text("Points", scoreRow);
        Host.Prefab(scoreRow);

        // The scene, GameManager first so that it updates before the panels.
        var gameManager = Make("GameManager", null, typeof(GameManager), typeof(ScoreManager), typeof(SubmitHighScore), typeof(LeaderboardController));
        // Player.Awake finds this object by the name GameManager and reads ScoreManager from it,
        // so the name must stay as given.
        gameManager.tag = "GameManager";
        var camera = Make("Main Camera", null, typeof(Camera), typeof(FollowPlayer));
        // The MainCamera tag is what Camera.main returns; Player and StairManager read its size,
        // aspect and height for edges and death.
        camera.tag = "MainCamera";
        // At z -10 the camera sits in front of the sprites at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        Make("Background", null, typeof(SpriteRenderer), typeof(SpriteBackground)).GetComponent<SpriteRenderer>().sprite = Blank(400, 800);

        var player = Make("Player", null, typeof(Player), typeof(SpriteRenderer), typeof(SpriteController), typeof(AudioSource), typeof(Shadow));
        // StairManager.Start puts the base stair at the player's y minus StandHeight: 0.1 for the
        // wide stair plus 0.25 for a 50 pixel player gives -2.85, so the player starts standing on
        // it.
        player.transform.position = new Vector3(0, -2.5f);
        // Six skins match the six shop kinds below, so skins[i] is both the player sprite choice
        // and Item i's image; the player starts with skin 0.
        var skins = Enumerable.Range(0, 6).Select(i => Blank(50, 50)).ToArray();
        player.GetComponent<SpriteController>().spritesArray = skins;
        player.GetComponent<SpriteRenderer>().sprite = skins[0];
        // Player.Die instantiates this prefab at the player's position.
        player.GetComponent<Player>().deadEffect = deathEffect;
        camera.GetComponent<FollowPlayer>().playerObj = player;
        camera.GetComponent<FollowPlayer>().yOffset = 1;

        // Player.Awake finds this object by the name Stairs, and Player.Land walks its children,
        // which are the stairs StairManager instantiates under it.
        var stairs = Make("Stairs", null, typeof(StairManager));
        stairs.GetComponent<StairManager>().wideStair = wideStair;
        stairs.GetComponent<StairManager>().smallStair = smallStair;
        Make("TouchArea", null, typeof(tryEx));
        Make("Purchaser", null, typeof(CompleteProject.Purchaser));
        // Three message sets, each a pair of strings.
        Make("Notifications", null, typeof(NotificationSystem)).GetComponent<NotificationSystem>().notificationsArray = new[]
        {
            new NotificationSystem.MultiDimensionalInt { messages = new[] { "The stairs miss you", "Come back and jump higher!" } },
            new NotificationSystem.MultiDimensionalInt { messages = new[] { "New best score?", "Today could be the day." } },
            new NotificationSystem.MultiDimensionalInt { messages = new[] { "Free gold", "Watch a video and earn 40 gold." } },
        };

        // The main screen.
        var menu = Ui("Menu", null);
        var touchToStart = Text("TouchToStart", null, "Touch To Start");
        var coins = Text("Coins", null);
        var score = Text("Score", null, "0", typeof(Animator));
        var best = Ui("Best", null);
        // Hidden returns its argument, so a deactivated child can be kept and wired in one line.
        var bestLabel = Hidden(Text("BestLabel", best, "BEST"));
        var bestScore = Hidden(Text("BestScore", best));
        var upperBest = Ui("UpperBest", null, typeof(Animator));
        Text("UpperBestLabel", upperBest, "BEST");
        var upperBestScore = Text("UpperBestScore", upperBest);
        var jumpScore = Hidden(Text("JumpScore", null, "+0", typeof(Animator)));
        var timer = Hidden(Ui("Timer", null, typeof(Image)));
        var screenshot = Hidden(Ui("Screenshot", null, typeof(Image)));

        // The skin shop.
        var shop = Hidden(Ui("Shop", null, typeof(ShopController)));
        shop.tag = "shopController";
        var skinTab = Ui("SkinTab", shop, typeof(Image));
        var otherTab = Ui("OtherTab", shop, typeof(Image));
        var skinList = Ui("Skins", shop, typeof(Animator));
        // Only the skin list starts active in the shop.
        var otherList = Hidden(Ui("Others", shop, typeof(Animator)));
        var removeAds = Text("RemoveAds", otherList, "Remove Ads");
        var buyPanel = Hidden(Ui("BuyPanel", shop));
        Text("Price", buyPanel);
        Ui("ItemImage", buyPanel, typeof(Image));
        string[] kinds = { "default", "donut", "face", "fruit", "pumpkin", "monster" };
        for (int i = 0; i < kinds.Length; i++)
        {
            var item = Ui("Item" + i, skinList, typeof(Item)).GetComponent<Item>();
            item.indexNum = i;
            item.spriteName = kinds[i];
            // Prices run from 0 for item 0 to 250 for item 5.
            item.price = i * 50;
            item.image = skins[i];
            item.buyPanel = buyPanel;
            // Each item's children are made in the order Price, Lock, CoinIcon, Image, Selected;
            // Tmp hands over the text component instead of the object.
            item.priceText = Tmp(Text("Price", item.gameObject));
            item.lockImage = Ui("Lock", item.gameObject, typeof(Image));
            item.coinImage = Ui("CoinIcon", item.gameObject, typeof(Image));
            item.itemImage = Ui("Image", item.gameObject, typeof(Image));
            item.selectedImage = Hidden(Text("Selected", item.gameObject, "SELECTED"));
        }
        var shopController = shop.GetComponent<ShopController>();
        shopController.skinScrollView = skinList;
        shopController.otherScrollView = otherList;
        shopController.skinTab = skinTab;
        shopController.otherTab = otherTab;
        shopController.removeAds = removeAds;
        shopController.buyPanel = buyPanel;
        shopController.noFundsText = noFunds;
        shopController.gamemanager = gameManager.GetComponent<GameManager>();

        // The boost selector and the power-up shop.
        var powerUps = Ui("PowerUps", null);
        var selector = Ui("PowerUpSelector", powerUps, typeof(PowerUpSelector));
        selector.tag = "PowerUpSelector";
        selector.GetComponent<PowerUpSelector>().firstPowerUp = Boost("Boost1", selector);
        selector.GetComponent<PowerUpSelector>().secondPowerUp = Boost("Boost2", selector);
        var powerUpShop = Ui("PowerUpShop", powerUps, typeof(PowerupItemsController));
        powerUpShop.GetComponent<PowerupItemsController>().noFundsText = noFunds;
        // PowerUp reads the PowerupItemsController from its parent's parent, so Content must stay
        // a direct child of PowerUpShop, which already holds that controller.
        var content = Ui("Content", powerUpShop);
        ((RectTransform)content.transform).sizeDelta = new Vector2(600, 800);
        string[] titles = { "Jump Boost", "Super Jump Boost", "Extra Health" };
        string[] descriptions = { "Fly up 25 stairs at the start.", "Fly up 50 stairs at the start.", "Continue once after a fall." };
        // For n = 1 to 3 the titles and descriptions index n - 1, and PowerUp prices come to 50,
        // 100 and 150.
        for (int n = 1; n <= 3; n++)
        {
            var collapsed = PowerUp("PowerUp" + n, content, false, n, titles[n - 1], descriptions[n - 1]);
            // Content's children alternate collapsed and expanded, and the two nextItem links
            // below point each one at the other.
            var expanded = Hidden(PowerUp("PowerUp" + n + "Expanded", content, true, n, titles[n - 1], descriptions[n - 1]));
            expanded.tag = "ExpandItem";
            collapsed.GetComponent<ItemDropdown>().nextItem = expanded;
            expanded.GetComponent<ItemDropdown>().nextItem = collapsed;
        }

        // The options popup.
        var options = Hidden(Ui("Options", null, typeof(OptionsMenu), typeof(Popup)));
        var optionsMenu = options.GetComponent<OptionsMenu>();
        optionsMenu.soundText = Text("SoundText", options, "ON");
        optionsMenu.slider = Ui("SoundSlider", options, typeof(Slider)).GetComponent<Slider>();
        // The handle is made a child of the slider's own object.
        optionsMenu.handle = Ui("Handle", optionsMenu.slider.gameObject, typeof(Image), typeof(ColorSwapper));
        optionsMenu.msgToggle = Ui("NotificationsToggle", options, typeof(Toggle)).GetComponent<Toggle>();
        optionsMenu.vibrationToggle = Ui("VibrationToggle", options, typeof(Toggle)).GetComponent<Toggle>();

        // The leaderboard.
        var leaderboard = Hidden(Ui("Leaderboard", null));
        var loadingText = Text("LoadingText", leaderboard, "Loading...");
        var scores = Ui("Scores", leaderboard);
        var nameGenerator = Hidden(Ui("NameGenerator", leaderboard));
        Text("Message", nameGenerator, "Enter Your Username!");
        Ui("NameInput", nameGenerator, typeof(TMP_InputField));
        var resetButton = Text("ResetButton", leaderboard, "Reset Username");
        // The LeaderboardController sits on the GameManager object, not on the leaderboard panel
        // it fills.
        var leaderboardController = gameManager.GetComponent<LeaderboardController>();
        leaderboardController.scorePrefab = scoreRow;
        leaderboardController.scrollView = scores;
        leaderboardController.loadingText = loadingText;
        leaderboardController.nameGenerator = nameGenerator;
        leaderboardController.leaderBoard = leaderboard;
        leaderboardController.resetButton = resetButton;

        // The other pages and popups.
        var howToPlay = Hidden(Ui("HowToPlay", null, typeof(HowToPlay), typeof(Image)));
        Text("Page1", howToPlay, "Touch the screen to jump onto the next stair.");
        Text("Page2", howToPlay, "Fall below the screen and the game is over.");
        howToPlay.GetComponent<HowToPlay>().gamemanager = gameManager.GetComponent<GameManager>();

        var beforeGameOver = Hidden(Ui("BeforeGameOver", null, typeof(BeforeGameOver), typeof(Animator)));
        beforeGameOver.tag = "BeforeGameOver";
        var countdown = beforeGameOver.GetComponent<BeforeGameOver>();
        // Tmp gives the countdown its text component, while the image comes from the Image
        // attached by Ui.
        countdown.countdownText = Tmp(Text("Countdown", beforeGameOver, "5"));
        countdown.countdownImage = Ui("CountdownImage", beforeGameOver, typeof(Image)).GetComponent<Image>();
        var buttons = Ui("Buttons", beforeGameOver);
        countdown.extraHealth = Text("ExtraHealth", buttons, "Extra Health");
        Text("Video", buttons, "Watch A Video");
        // Player.Die calls GameManager.GameOverWatchAd on the first fall; the countdown here gets
        // that same Player component.
        countdown.player = player.GetComponent<Player>();

        var gameOver = Hidden(Ui("GameOver", null, typeof(GameOver)));
        Text("Title", gameOver, "Game Over");
        var newHighscore = Hidden(Text("NewHighscore", gameOver, "New Highscore!", typeof(HighScoreParticle)));
        newHighscore.GetComponent<HighScoreParticle>().sparkArray = sparks;
        gameOver.GetComponent<GameOver>().gamemanager = gameManager.GetComponent<GameManager>();

        var rateUs = Hidden(Text("RateUs", null, "Enjoying the game? Rate us!"));
        var hsReset = Hidden(Ui("HighScoreReset", null));
        Text("ResetPopup", hsReset, "New version: best scores start again from 0.");
        // NoView stays active while both of its messages start hidden.
        var noView = Ui("NoView", null);
        noView.tag = "noViewTag";
        Hidden(Text("TryLater", noView, "No video right now. Please try later."));
        Hidden(Text("GoldEarned", noView, "You earned 40 gold!"));
        var ban = Hidden(Text("Ban", null, "This account is banned."));

        var game = gameManager.GetComponent<GameManager>();
        game.gameOverPanel = gameOver;
        game.gamePlayMenu = menu;
        game.touchToStart = Tmp(touchToStart);
        game.coinText = Tmp(coins);
        game.bestScoreObject = best;
        game.bestScoreObjectUpside = upperBest;
        game.shopPanel = shop;
        game.optionsPanel = options;
        // PlayerSprite gets the player object and player gets its Player component; stairManager
        // likewise gets the Stairs object, not the StairManager.
        game.PlayerSprite = player;
        game.leaderBoardPanel = leaderboard;
        game.howtoplayPanel = howToPlay;
        game.usernameSubmitBlock = nameGenerator;
        game.timerObj = timer;
        game.rateUsBlock = rateUs;
        game.spriteImage = screenshot;
        game.beforeGameOverPanel = beforeGameOver;
        game.stairManager = stairs;
        game.PowerUpPanel = powerUps;
        game.player = player.GetComponent<Player>();
        game.hsReset = hsReset;

        // The coins text is shared: GameManager.coinText and ScoreManager.coinText reference the
        // same component.
        var scoreManager = gameManager.GetComponent<ScoreManager>();
        scoreManager.currentScoreText = Tmp(score);
        scoreManager.bestScoreText = Tmp(bestScore);
        scoreManager.bestText = Tmp(bestLabel);
        scoreManager.upwardBestText = Tmp(upperBestScore);
        scoreManager.coinText = Tmp(coins);
        scoreManager.jumpScore = Tmp(jumpScore);

        var submit = gameManager.GetComponent<SubmitHighScore>();
        // SubmitHighScore gets the BestScore object, whereas ScoreManager got its text component
        // above.
        submit.bestScoreText = bestScore;
        submit.leaderBoard = leaderboardController;
        submit.banPanel = ban;
    }

    /// <summary>
    /// Player.Land adds coinGold through addGold when it lands on a stair whose coin still exists,
    /// then destroys that coin.
    /// </summary>
    static GameObject Stair(string name, float width, GameObject coin)
    {
        var stair = Make(name, null, typeof(SpriteRenderer), typeof(Stair));
        stair.GetComponent<SpriteRenderer>().sprite = Blank(100, 20);
        // Only x is scaled, so both stairs keep the 0.2 unit height StandHeight assumes.
        stair.transform.localScale = new Vector3(width, 1, 1);
        stair.GetComponent<Stair>().coin = coin;
        stair.GetComponent<Stair>().coinGold = 5;
        return Host.Prefab(stair);
    }

    // A boost of the selector: an Image whose child 1 shows the count.
    static GameObject Boost(string name, GameObject parent)
    {
        var boost = Ui(name, parent, typeof(Image));
        Ui("Icon", boost, typeof(Image));
        Text("Count", boost);
        return boost;
    }

    // An item of the power-up shop: children 0 image, 1 title, 2 description, 3 its button, 4 price.
    static GameObject PowerUp(string name, GameObject parent, bool expanding, int index, string title, string description)
    {
        var item = Ui(name, parent, typeof(ItemDropdown));
        Ui("Image", item, typeof(Image));
        Text("Title", item);
        Text("Description", item);
        // Only the expanded form shows BUY on its button child, which is child 3.
        Text("Button", item, expanding ? "BUY" : "");
        Text("Price", item);
        var dropdown = item.GetComponent<ItemDropdown>();
        dropdown.isExpanding = expanding;
        dropdown.index = index;
        dropdown.title = title;
        dropdown.description = description;
        dropdown.image = Blank(50, 50);
        // Price is index times 50, matching the shop items' step.
        dropdown.price = index * 50;
        dropdown.powerupItemsController = parent.transform.parent.GetComponent<PowerupItemsController>();
        return item;
    }

    /// <summary>
    /// The constructor adds the given components in order; a null parent leaves the object at the
    /// scene root.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.parent = parent?.transform;
        return go;
    }

    /// <summary>
    /// RectTransform goes first so the object has it before any UI component is added.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, params Type[] components) => Make(name, parent, components.Prepend(typeof(RectTransform)).ToArray());

    /// <summary>
    /// Extra components can only be given after a text, which is why callers pass "0" or "+0"
    /// before Animator.
    /// </summary>
    static GameObject Text(string name, GameObject parent, string text = "", params Type[] components)
    {
        var go = Ui(name, parent, components.Prepend(typeof(TextMeshProUGUI)).ToArray());
        Tmp(go).text = text;
        return go;
    }

    static TextMeshProUGUI Tmp(GameObject go) => go.GetComponent<TextMeshProUGUI>();

    /// <summary>
    /// A deactivated object is skipped by GameObject.Find, and so are its children.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The new texture is never filled; at 100 pixels per unit a 50 by 50 sprite is 0.5 units,
    /// centred on its pivot.
    /// </summary>
    static Sprite Blank(int width, int height) => Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(.5f, .5f));
}
