/*
 * Keeps one ChatRoom per room id, created on first use, and polls the chat service for a room at
 * most once per refresh interval. API responses can switch chat on or off, change the interval,
 * and hand per-room message lists to their rooms. A room's first batch shows immediately; later
 * batches are queued and released as game time passes, and released messages from the local user
 * are dropped because sendChat already added them. Every change rebuilds the room's full text and
 * passes it to the room's callback.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class ChatManager : GameManager {

	private Dictionary<string, ChatRoom> chatRooms;
	
	/// <summary>
	/// Default interval in seconds, replaced by the server's chat refresh time when a response
	/// carries one.
	/// </summary>
	private float REFRESH_TIME = 5.0f; // 5 second refresh
  private bool CHAT_ENABLED = true;

	public override void Startup() {
		_status = TManagerStatus.Started;

		chatRooms = new Dictionary<string, ChatRoom>();
	}

	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	public void setCallback(string room_id, CallbackChatUpdated chatCallback) {
		getRoom(room_id).setCallback(chatCallback);
	}

	private ChatRoom getRoom(string room_id) {
		if (!chatRooms.ContainsKey(room_id)) {
			ChatRoom room = new ChatRoom(room_id);
			chatRooms[room_id] = room;
			return room;
		}

		return chatRooms[room_id];
	}

	public void updateChat(string room_id) {
		ChatRoom room = getRoom(room_id);
    // With chat disabled, room.updateChat is not called, so queued messages are not released
    // either.
    if (CHAT_ENABLED && room.updateChat(REFRESH_TIME)) {
			StartCoroutine(Service.getChatMessages(room.getRoomID(), room.getLatestTimeIndex()));
		}
	}

	public void sendChat(string room_id, string message) {
    if (!CHAT_ENABLED) {
      return;
    }
		ChatRoom room = getRoom(room_id);
		// The local copy is added at once, with time 0, without waiting for the server.
		StartCoroutine(Service.sendChatMessage(room_id, message, room.getLatestTimeIndex()));
		room.addPlayerMessage(message);
	}

	public void clearRoom(string room_id) {
		getRoom(room_id).clear();
	}

  public override void OnAPIResponse(DorvaDex.Data.JSONObject response) {
		if (response.HasField(APIConstants.PARAMETER_KEY_CHAT_ENABLED)) {

      bool chatEnabled = DorvaDex.Data.JSONUtils.ToJSONInt(response, APIConstants.PARAMETER_KEY_CHAT_ENABLED) > 0;
      // Rooms are only notified when the enabled state actually changes, and each one redraws with
      // or without the offline notice.
      if (CHAT_ENABLED != chatEnabled) {

        CHAT_ENABLED = chatEnabled;

        foreach (var room in chatRooms.Values) {
          room.setOnline(CHAT_ENABLED);
        }

      }
		}
    if (response.HasField(APIConstants.PARAMETER_KEY_CHAT_REFRESH_TIME)) {
      // The server sends an integer number of seconds.
      REFRESH_TIME = DorvaDex.Data.JSONUtils.ToJSONInt(response, APIConstants.PARAMETER_KEY_CHAT_REFRESH_TIME);
    }

    if (response.HasField(APIConstants.PARAMETER_KEY_CHAT_MESSAGE)) {
      DorvaDex.Data.JSONObject chatRoomMessages = response.GetField(APIConstants.PARAMETER_KEY_CHAT_MESSAGE);
      foreach(var chatMessage in chatRoomMessages.list) {
        string room_id = chatMessage.Key;
        List<ServiceChatData> msgs = chatMessage.ToJSONList<ServiceChatData>();
        getRoom(room_id).addMessages(msgs);
      }
    }
	}

}

public class ChatRoom {

	private const int MAX_MESSAGES = 100;

	private string room_id;
	
	private long refreshTime;
	private long latestTimeIndex;

	private List<ServiceChatData> chatMessages;
	private List<ServiceChatData> queuedMessages;
	private List<ServiceChatData> messagesToRemove;

	private long timerOffset;
	
	private CallbackChatUpdated chatCallback;

  private bool online = true;

	public ChatRoom(string room_id) {
		this.room_id = room_id;
		chatMessages = new List<ServiceChatData>();
		queuedMessages = new List<ServiceChatData>();
		messagesToRemove = new List<ServiceChatData>();
	}

  public void setOnline(bool online) {
    if (online == this.online) { return; }

    this.online = online;
    dirtyMessages();
  }

	public string getRoomID() {
		return room_id;
	}

	public long getLatestTimeIndex() {
		return latestTimeIndex;
	}

	/// <summary>
	/// Queued messages are flushed on every call. True is returned at most once per interval: for
	/// example, a 5-second interval at time 100 blocks polling until 105.
	/// </summary>
	public bool updateChat(float refreshTime) {
		updateQueuedMessages();

		if (this.refreshTime > DorvaDex.AbstractManagers.GameTime.seconds) { return false; }
		// The cast drops any fractional part of the interval.
		this.refreshTime = DorvaDex.AbstractManagers.GameTime.seconds + (long)refreshTime;
		return true;
	}

	private void updateQueuedMessages() {
		if (queuedMessages.Count <= 0) return;

		bool changed = false;

		foreach(ServiceChatData chat in queuedMessages) {
			// A queued message is released once game time passes its gametime plus the offset. For
			// example, gametime 200 with offset 15 is released after 215.
			if (DorvaDex.AbstractManagers.GameTime.seconds > chat.gametime + timerOffset) {
				messagesToRemove.Add(chat);
				// The player's own messages are skipped because addPlayerMessage already displayed
				// them.
				if (!chat.userID.Equals(Managers.Authentication.UserID)) {
					chatMessages.Add(chat);
				}
				changed = true;
			}
		}

		if (changed) {

			// remove them from queue
			foreach(ServiceChatData chat in messagesToRemove) {
				queuedMessages.Remove(chat);
			}
			messagesToRemove.Clear();

			dirtyMessages();
		}
	}

	public void clear() {
		chatMessages.Clear();
		dirtyMessages();
	}

	private void dirtyMessages() {
		// Trims the oldest messages: with 130 stored, the first 30 are removed, leaving 100.
		if (chatMessages.Count > MAX_MESSAGES) {
			chatMessages.RemoveRange(0, chatMessages.Count - MAX_MESSAGES);
		}

		string allMessages = string.Empty;

		foreach (ServiceChatData chat in chatMessages) {
			allMessages += chat.getMessage() + "\n";

			if (chat.time > latestTimeIndex) {
				// latestTimeIndex is set one past the newest message time seen; it is the time
				// index passed to later fetches and sends.
				latestTimeIndex = chat.time + 1;
			}

		}

    if (!online) {
      allMessages += "Chat is currently offline.\n";
    }
		
		if (chatCallback != null) {
			chatCallback(allMessages);
		}
	}

	public void addMessages(List<ServiceChatData> messages) {
		if (messages.Count <= 0) return;

		// An empty room shows the batch immediately; otherwise the messages go through the delayed
		// queue.
		if (chatMessages.Count <= 0) {

			chatMessages.AddRange(messages);
			dirtyMessages();

		} else {

			// The delay is estimated from the first message in the batch and capped at 15 seconds.
			timerOffset = DorvaDex.AbstractManagers.GameTime.seconds - messages[0].gametime;
			if (timerOffset > 15) { timerOffset = 15; }
			queuedMessages.AddRange(messages);
			foreach (ServiceChatData chat in messages) {
				if (chat.time > latestTimeIndex) {
					latestTimeIndex = chat.time + 1;
				}
			}

		}
	}

	public void addPlayerMessage(string text) {
		ServiceChatData chatData = new ServiceChatData();
		chatData.gametime = DorvaDex.AbstractManagers.GameTime.seconds;
		chatData.text = text;
		// Time 0 keeps this local message from advancing latestTimeIndex.
		chatData.time = 0;
		chatData.userName = Managers.Player.PlayerName;

		chatMessages.Add(chatData);
		dirtyMessages();
	}

	public void setCallback(CallbackChatUpdated chatCallback) {
		this.chatCallback = chatCallback;
	}
}
