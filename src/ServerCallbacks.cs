/*
 * Runs the server side of a two-player Bolt match and the client's ready signal. On a client,
 * Start sends a PlayerReadyEvent with the stored token; on the server it loads reward values over
 * HTTP into static fields. Connected checks the connect token and registers a PlayerObject before
 * PlayersRegistry finds it a room. The second ready event in a room starts BuildRoom, which
 * fetches both players' items and then spawns the ball, gates and players. Disconnected notifies
 * the opponent and destroys entities. Any logged exception starts Waiting, which drops every
 * client, shuts Bolt down and reloads the "Server" scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UdpKit;
using Bolt;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Bolt global listener: Bolt calls the overridden connection callbacks and OnEvent handlers on
/// this component.
/// </summary>
public class ServerCallbacks : GlobalEventListener {

    public OnlineGameController OnlineGC;
    public List<PlayerObject> plrs = new List<PlayerObject>();
    public Text playerList;
    /// <summary>
    /// Index 0 is the left player's spawn point and index 1 the right's, picked by isLeft in
    /// BuildingProcess.
    /// </summary>
    public Transform[] spawnPlaces;

    /// <summary>
    /// Index 0 places the left gate and index 1 the right; only their localPosition is copied, and
    /// the gates are parented under gameplay first.
    /// </summary>
    public Transform[] gameGatesPlaces;
    public GameObject[] gameGates;
    public GameObject gameplay;
    /// <summary>
    /// Last parsed reply from any request coroutine; each parse overwrites it, so it only means
    /// something right after the parse that set it.
    /// </summary>
    public SingInManager.ServerAnswer answer;
    public GameObject trace;
    /// <summary>
    /// Reward values filled by Send("/getRewards"). They stay 0 until a successful reply arrives.
    /// </summary>
    public static int lose_gold = 0;
    public static int win_gold = 0;
    public static int win_exp = 0;
    public static int lose_exp = 0;

    /// <summary>
    /// True once a reload has begun; it blocks new connections in Connected and stops ErrorListener
    /// from starting a second Waiting.
    /// </summary>
    private static bool _isWaitForReload = false;


    /// <summary>
    /// Base address from SingInManager; every request appends a path and query to it.
    /// </summary>
    private string url {
        get{
            return SingInManager.url;
        }
    }

    /// <summary>
    /// Is waiting for server reloading
    /// </summary>
    public static bool isWaitForReload {
        get {
            return ServerCallbacks._isWaitForReload;
        }
    }

    /// <summary>
    /// Registers the token class so Connected can cast connection.ConnectToken to
    /// PlayerProtocolToken; it has to run before any client connects.
    /// </summary>
    public override void BoltStartBegin() {
        //Регистрируем protocol token
        BoltNetwork.RegisterTokenClass<PlayerProtocolToken>();
        Debug.Log("Registered");
    }
    void Start(){
        // The flag is static and outlives the scene reload in Waiting, so it is reset here.
        _isWaitForReload = false;
        Debug.logger.logEnabled = false;
        // Если запущен клиент, сообщаем о том, что он нажал кнопку "READY"
        if(BoltNetwork.isClient){
            playerList.gameObject.SetActive(false);
            PlayerReadyEvent evnt = PlayerReadyEvent.Create(GlobalTargets.Server);
            // The token saved under the PlayerPrefs key "token"; the server stores it in
            // PlayerObject.token for the /startgame and /gameEnd queries.
            evnt.token = PlayerPrefs.GetString("token");
            evnt.Send();
        }
        else
        {
            // Only the server loads the reward values.
            StartCoroutine(Send("/getRewards"));
        }
        // Removed in OnDestroy and again in Waiting before the scene loads, so the reloaded
        // instance does not add a second handler to a live one.
        Application.logMessageReceived += ErrorListener;
    }

    void OnDestroy(){
        Application.logMessageReceived -= ErrorListener;
    }

    /// <summary>
    /// Receive all logs from Unity. To raise server restart if any conditions occupied
    /// </summary>
    private void ErrorListener(string condition, string stackTrace, LogType type) {
        // Only Exception-type logs trigger a reload. Waiting sets the flag before its first yield,
        // and StartCoroutine runs it up to that point at once, so a second exception in the same
        // frame is already filtered.
        if(!_isWaitForReload && type == LogType.Exception) {
            StartCoroutine(Waiting());
        }
    }

    /// <summary>
    /// Starts the server reloading
    /// </summary>
    private IEnumerator Waiting() {
        _isWaitForReload = true;
        // Snapshot of open rooms: each one is marked closed and ended and its players are
        // disconnected one per frame.
        List<GameRoom> rms = PlayersRegistry.rooms.FindAll(o=>!o.closed);
        for(int i = 0; i < rms.Count; i++) {
            rms[i].closed = true;
            rms[i].ended = true;
            for (int j = 0; j < rms[i].players.Count; j++) {
                rms[i].players[j].connection.Disconnect();
                yield return null;
            }
            yield return null;
        }
        // Rooms that were closed earlier but had not ended were left out of the snapshot, so this
        // waits until they report ended as well.
        while(!PlayersRegistry.rooms.TrueForAll(o => o.ended) ) {
            yield return null;
        }
        // Disconnects any registered player still left, including players not in a room that was
        // open.
        for(int i = 0; i < PlayersRegistry.players.Count; i++) {
            PlayersRegistry.players[i].connection.Disconnect();
            yield return null;
        }
        // The registries are reached through the class name and survive the scene load, so they
        // are emptied before Bolt shuts down and the "Server" scene reloads.
        PlayersRegistry.players.Clear();
        PlayersRegistry.rooms.Clear();
        BoltLauncher.Shutdown();
        Application.logMessageReceived -= ErrorListener;
        SceneManager.LoadSceneAsync("Server");
    }

    //-- Сервер принял нового клиента --//
    public override void Connected(Bolt.BoltConnection connection)
    {
        PlayerObject obj;
        // Copying the token fields only goes ahead after the reload and version checks pass; if
        // any step in the try block throws, the client is disconnected and no room search happens.
        PlayerProtocolToken token = (PlayerProtocolToken)connection.ConnectToken;
        try {

            if (connection == null) {
                return;
            }
            if (ServerCallbacks._isWaitForReload) {
                connection.Disconnect();
                return;
            }
            // A client built with a different UIController.version is dropped before it is
            // registered.
            if(UIController.version != token.version) {
                connection.Disconnect();
                return;
            }
            // The wears and bonuses from the token are provisional; Send later replaces them with
            // the web service's data before the match is built.
            obj = PlayersRegistry.AddClientPlayer(connection);
            obj.gameToken = token.gameToken;
            obj.nick = token.playerName;
            obj.wearedWears = token.wears;
            obj.wearedBonuses = token.bonuses;
            obj.lang = token.lang;
            BoltConsole.Write("Token = " + obj.gameToken, Color.green);
            BoltConsole.Write("Name = " + obj.nick, Color.green);
        }catch {
            connection.Disconnect();
            return;
        }
        

        // Ищем комнату для данного игрока
        PlayersRegistry.SearchRoom(connection, obj.gameToken);
    }

    //-- Сервер отключил клиента или был отключен от него --//
    public override void Disconnected(Bolt.BoltConnection connection)
    {
        // Connections with no registered player are ignored.
        PlayerObject obj = PlayersRegistry.players.Find(o => o.connection == connection);
        if (obj == null)
            return;
        GameRoom curRoom = PlayersRegistry.FindRoomByPlayer(obj);

        //Если не отключен сервер, посылаем второму игроку уведомление о том, что комната закрыта
        if (!curRoom.ended)
        {
            // While the room is still running, the remaining player gets a RemoveRoomEvent and the
            // leaver's token is reported through /gameEnd.
            PlayerObject enemy = curRoom.players.Find(plr => plr.connection != connection);
            if (enemy != null)
                RemoveRoomEvent.Create(enemy.connection).Send();
            SendLeaveGame(PlayersRegistry.players.Find(plr => plr.connection == connection));

        }
        // The count still includes the leaver. With 2, the leaver's entity, registry entry and the
        // ball are removed and the room stays for the other player. With 1, the gates go too and
        // the room is deleted.
        if (curRoom.players.Count == 2)
        {
            // Если комната состоит из двух игроков удаляем объект отключившего игрока
            if (obj.player != null) BoltNetwork.Destroy(obj.player.gameObject);

            //Удаляем клиент игрока
            PlayersRegistry.DeleteClientPlayer(connection);

            //Если есть мяч, удаляем его
            if (curRoom.ball != null) BoltNetwork.Destroy(curRoom.ball.gameObject);

        }
        else if (curRoom.players.Count == 1)
        {
            // Если комната состоит из игрока удаляем все объекты игры
            if (obj.player != null) BoltNetwork.Destroy(obj.player.gameObject);

            PlayersRegistry.DeleteClientPlayer(connection);

            if (curRoom.ball) BoltNetwork.Destroy(curRoom.ball.gameObject);
            if (curRoom.leftGate != null) BoltNetwork.Destroy(curRoom.leftGate.gameObject);
            if (curRoom.rightGate != null) BoltNetwork.Destroy(curRoom.rightGate.gameObject);

            PlayersRegistry.DeleteRoom(curRoom.roomId);
        }
    }

    //-- Сервер получил ссылку на CraeateSyncerEvent от одного из клиентов
    public override void OnEvent(CreateSyncerEvent evnt)
    {
        // Forwards the event to the sender's player controller, so the sender's player entity must
        // already be spawned.
        PlayerObject obj = PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy);
        obj.player.gameObject.GetComponent<scr_playerController>().OnCreateSyncer(evnt);
    }

    //--Сервер получил сообщение о том, что клиент готов к игре
    public override void OnEvent(PlayerReadyEvent evnt)
    {


        // Only the server handles this event. room.ready marks the first arrival: the first ready
        // event sets it and the second builds the match. The token is stored before either branch,
        // so both tokens are known when BuildRoom queries the service.
        if (BoltNetwork.isServer)
        {
            PlayerObject obj = PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy);
            GameRoom room = PlayersRegistry.FindRoomByPlayer(obj);
            obj.token = evnt.token;

            //Если игрок в комнате 1, то помечаем, что он готов
            if (!room.ready)
                room.ready = true;
            else
                StartCoroutine(BuildRoom(evnt));   //Если игрок в комнате 2, то начинаем игру
        }
    }

    private IEnumerator BuildRoom(PlayerReadyEvent evnt) {

        // player1 is the other player in the room and player2 is the one whose ready event started
        // the build.
        GameRoom room = PlayersRegistry.FindRoomByPlayer(PlayersRegistry.GetClientPlayer(evnt.RaisedBy));
        PlayerObject player1 = room.players.Find(o => o.connection != evnt.RaisedBy);
        PlayerObject player2 = room.players.Find(o => o.connection == evnt.RaisedBy);
        yield return StartCoroutine(GetPlayersItems(player1, player2));
        // Polls once per frame while both settedItems flags are still false, then builds.
        while (!player1.settedItems && !player2.settedItems)
            yield return null;
        BuildingProcess(evnt);
        
    }

    /// <summary>
    /// Spawns one room's ball and gates, gives them to that room's players, then spawns and sets up
    /// each player. It also turns off physics between this room's objects and those of every other
    /// built room. Any exception disconnects the client that raised the ready event.
    /// </summary>
    private void BuildingProcess(PlayerReadyEvent evnt) {

        try {
            PlayerObject player = PlayersRegistry.FindPlayer(evnt.RaisedBy);
            GameRoom room = PlayersRegistry.FindRoomByPlayer(player);
            
            // Создаем объект мяча для игры
            BoltEntity ball = BoltNetwork.Instantiate(BoltPrefabs.obj_ball_game);
            
            // The ball is scaled to 0.8 and told its room.
            ball.GetState<IBallState>().Scale = Vector3.one * 0.8f;
            ball.GetComponent<scr_ball_game>().room = room;

            BoltEntity leftGate = BoltNetwork.Instantiate(BoltPrefabs.obj_gate_left);
            leftGate.transform.parent = gameplay.transform;
            leftGate.transform.localPosition = gameGatesPlaces[0].transform.localPosition;

            BoltEntity rightGate = BoltNetwork.Instantiate(BoltPrefabs.obj_gate_right);
            rightGate.transform.parent = gameplay.transform;
            rightGate.transform.localPosition = gameGatesPlaces[1].transform.localPosition;

            room.ball = ball;
            room.leftGate = leftGate;
            room.rightGate = rightGate;

            // Holds only the ball of the room built most recently; each build overwrites it.
            OnlineGC.ball = ball;

            // Для каждого игрока в комнате
            for (int i = 0; i < room.players.Count; i++)
            {
                // Scope is set per connection, so only the two players of this room receive these
                // entities.
                leftGate.SetScope(room.players[i].connection, true);
                rightGate.SetScope(room.players[i].connection, true);
                ball.SetScope(room.players[i].connection, true);

                // isLeft picks spawnPlaces[0] or [1]. The right player's scale (-1, 1, 1) mirrors
                // it on the x axis.
                room.players[i].SpawnPlayer(spawnPlaces[room.players[i].isLeft ? 0 : 1].position);
                room.players[i].player.GetState<IPlayersState>().isLeft = room.players[i].isLeft;
                room.players[i].player.GetState<IPlayersState>().nick = room.players[i].nick;
                room.players[i].player.GetState<IPlayersState>().wearedItems = room.players[i].wearedWears;
                room.players[i].player.GetState<IPlayersState>().wearedBonuses = room.players[i].wearedBonuses;
                room.players[i].player.GetState<IPlayersState>().scale = (room.players[i].isLeft ? Vector3.one : new Vector3(-1, 1, 1));
                room.players[i].player.GetState<IPlayersState>().injured = false;
                // Movement stats and status flags are reset to fixed starting values for every
                // match.
                room.players[i].player.GetState<IPlayersState>().speed = 6;
                room.players[i].player.GetState<IPlayersState>().kickForce = 20;
                room.players[i].player.GetState<IPlayersState>().jumpSpeed = 0.9f;
                room.players[i].player.GetState<IPlayersState>().color = Color.white;
                room.players[i].player.GetState<IPlayersState>().freeze = false;
                room.players[i].player.GetState<IPlayersState>().moveReverse = false;
                room.players[i].player.GetComponent<scr_playerController>().PlayerOne = room.players[i].isLeft;
                // Each player entity is put in scope for connections 0 and 1, so this step expects
                // the room to hold exactly two players.
                room.players[i].player.SetScope(room.players[1].connection, true);
                room.players[i].player.SetScope(room.players[0].connection, true);

                //Игнорим коллизии игроков из разных комнат
                for (int j = 0; j < PlayersRegistry.rooms.Count; j++)
                {
                    // A non-null leftGate marks a room that has already been built. Half-set-up
                    // rooms are skipped because their players and gates may not exist yet.
                    if (PlayersRegistry.rooms[j] != room && PlayersRegistry.rooms[j].leftGate != null)
                    {
                        for (int k = 0; k < PlayersRegistry.rooms[j].players.Count; k++)
                        {                            
                            // Each of this player's own colliders is set to ignore the other
                            // room's player colliders, ball and gates.
                            Collider2D[] playerColliders = room.players[i].player.GetComponents<Collider2D>();
                            foreach (Collider2D col in playerColliders)
                            {
                                Collider2D[] playerCol = PlayersRegistry.rooms[j].players[k].player.GetComponents<Collider2D>();
                                foreach (Collider2D c in playerCol)
                                {
                                    Physics2D.IgnoreCollision(col, c);
                                }
                                if (PlayersRegistry.rooms[j].ball != null)
                                {
                                    Physics2D.IgnoreCollision(col, PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>());
                                    Collider2D[] colsBall = PlayersRegistry.rooms[j].leftGate.GetComponentsInChildren<Collider2D>();
                                    foreach (Collider2D gateCol in colsBall)
                                    {
                                        Physics2D.IgnoreCollision(PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>(), gateCol);
                                    }
                                    colsBall = PlayersRegistry.rooms[j].rightGate.GetComponentsInChildren<Collider2D>();
                                    foreach (Collider2D gateCol in colsBall)
                                    {
                                        Physics2D.IgnoreCollision(PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>(), gateCol);
                                    }
                                }
                                Collider2D[] colsGate = PlayersRegistry.rooms[j].leftGate.GetComponentsInChildren<Collider2D>();
                                foreach (Collider2D gate in colsGate)
                                {
                                    Physics2D.IgnoreCollision(col, gate);
                                }
                                colsGate = PlayersRegistry.rooms[j].rightGate.GetComponentsInChildren<Collider2D>();
                                foreach (Collider2D gate in colsGate)
                                {
                                    Physics2D.IgnoreCollision(col, gate);
                                }
                            }
                            // GetComponentsInChildren also covers child colliders such as limbs,
                            // which GetComponents above does not reach.
                            Collider2D[] bodyCols = room.players[i].player.GetComponentsInChildren<Collider2D>();
                            foreach (Collider2D col in bodyCols)
                            {
                                Collider2D[] playerCol = PlayersRegistry.rooms[j].players[k].player.GetComponentsInChildren<Collider2D>();
                                foreach (Collider2D c in playerCol)
                                {
                                    Physics2D.IgnoreCollision(col, c);
                                }
                                if (PlayersRegistry.rooms[j].ball != null)
                                {
                                    Physics2D.IgnoreCollision(col, PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>());
                                }
                                Collider2D[] colsGate = PlayersRegistry.rooms[j].leftGate.GetComponentsInChildren<Collider2D>();
                                foreach (Collider2D gate in colsGate)
                                {
                                    Physics2D.IgnoreCollision(col, gate);
                                }
                                colsGate = PlayersRegistry.rooms[j].rightGate.GetComponentsInChildren<Collider2D>();
                                foreach (Collider2D gate in colsGate)
                                {
                                    Physics2D.IgnoreCollision(col, gate);
                                }
                            }
                        }
                        // Physics2D.IgnoreCollision works on pairs in both directions. With three
                        // built rooms, the newest one sets pairs against the other two, and older
                        // rooms need no new calls.
                        if (PlayersRegistry.rooms[j].ball != null)
                        {
                            Physics2D.IgnoreCollision(ball.GetComponent<Collider2D>(), PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>());
                        }
                        // Коллизии мяча и воротиков с коллайдерами игроков из соседних игр
                        foreach (PlayerObject neibourPlr in PlayersRegistry.rooms[j].players)
                        {
                            BoltConsole.Write("Set ball ignore colliders");
                            Collider2D[] bodyCols = neibourPlr.player.GetComponents<Collider2D>();
                            foreach (Collider2D col in bodyCols)
                            {
                                Physics2D.IgnoreCollision(ball.GetComponent<Collider2D>(), col);
                            }
                            bodyCols = neibourPlr.player.GetComponentsInChildren<Collider2D>();
                            foreach (Collider2D col in bodyCols)
                            {
                                Physics2D.IgnoreCollision(ball.GetComponent<Collider2D>(), col);
                            }
                        }
                        // This room's gate colliders ignore the other room's ball and each
                        // collider on the objects listed in the neighbour players'
                        // objWithColliders.
                        Collider2D[] gateCols = room.leftGate.transform.GetComponentsInChildren<Collider2D>();
                        foreach (Collider2D col in gateCols)
                        {
                            if (PlayersRegistry.rooms[j].ball != null) Physics2D.IgnoreCollision(col, PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>());
                            foreach (PlayerObject neibourPlr in PlayersRegistry.rooms[j].players)
                            {
                                foreach (GameObject playerColliders in neibourPlr.player.GetComponent<scr_playerController>().objWithColliders)
                                {
                                    Collider2D[] cols = playerColliders.GetComponents<Collider2D>();
                                    foreach (Collider2D c in cols)
                                    {
                                        Physics2D.IgnoreCollision(col, c);
                                    }
                                }
                            }
                        }
                        gateCols = room.rightGate.transform.GetComponentsInChildren<Collider2D>();
                        foreach (Collider2D col in gateCols)
                        {
                            if (PlayersRegistry.rooms[j].ball != null) Physics2D.IgnoreCollision(col, PlayersRegistry.rooms[j].ball.GetComponent<Collider2D>());
                            foreach (PlayerObject neibourPlr in PlayersRegistry.rooms[j].players)
                            {
                                foreach (GameObject playerColliders in neibourPlr.player.GetComponent<scr_playerController>().objWithColliders)
                                {
                                    Collider2D[] cols = playerColliders.GetComponents<Collider2D>();
                                    foreach (Collider2D c in cols)
                                    {
                                        Physics2D.IgnoreCollision(col, c);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            evnt.RaisedBy.Disconnect();
            Debug.Log(1);
        }
    }
    /// <summary>
    /// Sends the /startgame query with both players' tokens and waits for Send to store the items.
    /// </summary>
    private IEnumerator GetPlayersItems(PlayerObject player1, PlayerObject player2) {
        string address = "/startgame?player1token=" + player1.token + "&player2token=" + player2.token;
        yield return StartCoroutine(Send(address, player1, player2));
    }
    /// <summary>
    /// Reports the leaving player's token through /gameEnd. It is not awaited and only logs the
    /// reply.
    /// </summary>
    private void SendLeaveGame(PlayerObject player) {
        string address = "/gameEnd?leftplayertoken=" + player.token;
        StartCoroutine(SendResult(address));
    }

    /// <summary>
    /// Strips the query string for logging, for example "/gameEnd?leftplayertoken=t" becomes
    /// "/gameEnd". A string with no '?' is returned unchanged.
    /// </summary>
    private static string WithoutQuery(string requestUrl) {
        int queryStart = requestUrl.IndexOf('?');
        return queryStart < 0 ? requestUrl : requestUrl.Substring(0, queryStart);
    }

    /// <summary>
    /// Sends a request and only logs the outcome. An errorcode of "0" counts as success; any other
    /// code is logged with its text. Parse errors are caught and logged.
    /// </summary>
    private IEnumerator SendResult(string address) {
        string urlForSend = url + address;
        BoltConsole.Write("Sending request " + WithoutQuery(urlForSend));
        Debug.Log("Sending request " + WithoutQuery(urlForSend));
        WWW www = new WWW(urlForSend);
        yield return www;
        while (!www.isDone)
            yield return null;
        BoltConsole.Write("Sending result");
        Debug.Log("Sending result");
        try {
            answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
            if (answer.response.errorcode == "0") {
                BoltConsole.Write("Success");
                Debug.Log("Success");
            }
            else {
                Debug.Log("Error! " + answer.response.errorcode + " " + answer.response.errortext);
            }
        }
        catch (Exception ex) {
            BoltConsole.Write("Exeption! " + ex.Message);
            Debug.Log("Exeption! " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Calls SetWearsAndBonuses for both players on each outcome, which sets the settedItems flags
    /// BuildRoom waits on. On success it uses the service's item strings. On a failed reply both
    /// fields become "error". On an exception the wears become "error" and the bonuses become
    /// empty.
    /// </summary>
    private IEnumerator Send(string address, PlayerObject player1, PlayerObject player2){
        string urlForSend = url + address;
        BoltConsole.Write("Sending request " + WithoutQuery(urlForSend));
        Debug.Log("Sending request " + WithoutQuery(urlForSend));
        WWW www = new WWW(urlForSend);
        yield return www;
        while (!www.isDone)
            yield return null;
        BoltConsole.Write("Getting information about players");
        Debug.Log("Getting information about players");
        try {
            answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
            if (answer.response.success == "true"){
                BoltConsole.Write("Setting items");
                Debug.Log("Setting items");
                SetWearsAndBonuses(player1,
                                               answer.response.data.player1.weared_wears,
                                               answer.response.data.player1.weared_bonuses);
                SetWearsAndBonuses(player2,
                                               answer.response.data.player2.weared_wears,
                                               answer.response.data.player2.weared_bonuses);
            }
            else{
                Debug.Log("Error! " + answer.response.errorcode + " " + answer.response.errortext);
                SetWearsAndBonuses(player1, "error", "error");
                SetWearsAndBonuses(player2, "error", "error");
            }
        }
        catch (Exception ex){
            BoltConsole.Write("Exeption! " + ex.Message);
            Debug.Log("Exeption! " + ex.StackTrace);
            SetWearsAndBonuses(player1, "error", String.Empty);
            SetWearsAndBonuses(player2, "error", String.Empty);
        }
    }
    /// <summary>
    /// Loads the reward values. Int32.Parse runs in field order, so if exp_for_lose fails to parse,
    /// win_exp has already changed while the other three keep their old values. An unsuccessful
    /// reply leaves all four unchanged.
    /// </summary>
    private IEnumerator Send(string address)
    {
        string urlForSend = url + address;
        BoltConsole.Write("Sending request " + urlForSend);
        Debug.Log("Sending request " + urlForSend);
        WWW www = new WWW(urlForSend);
        yield return www;
        while (!www.isDone)
            yield return null;
        try
        {
            answer = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
            if (answer.response.success == "true")
            {
                win_exp = Int32.Parse(answer.response.data.rewards.exp_for_win);
                lose_exp = Int32.Parse(answer.response.data.rewards.exp_for_lose);
                win_gold = Int32.Parse(answer.response.data.rewards.gold_for_win);
                lose_gold = Int32.Parse(answer.response.data.rewards.gold_for_lose);
                Debug.Log("Set rewards: " + win_exp + ", " + lose_exp + ", " + win_gold + ", " + lose_gold);
            }
        }
        catch (Exception ex)
        {
            BoltConsole.Write("Exeption! " + ex.Message);
            Debug.Log("Exeption! " + ex.StackTrace);
        }
    }
    /// <summary>
    /// A null or empty bonus string is stored as String.Empty. settedItems is set last, so it only
    /// turns true after both strings are assigned.
    /// </summary>
    private void SetWearsAndBonuses(PlayerObject player, string wearedItems, string wearedBonuses) {
        try {
            player.wearedWears = wearedItems;
            player.wearedBonuses = string.IsNullOrEmpty(wearedBonuses) ? String.Empty : wearedBonuses;
            player.settedItems = true;
        }catch{
            Debug.Log("Error with player");
        }
    }
}
