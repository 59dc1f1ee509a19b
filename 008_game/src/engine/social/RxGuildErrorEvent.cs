/*
 * Event that carries a numeric guild error code, a localisation message id chosen from that code,
 * and a list of affected ids. The constructor picks a translator by event type (create, invite or
 * purchase-XP). Unknown codes are logged and given that type's fallback id.
 */
using System;
using engine.core;
using flash.events;
using _root;
using PlayScript.DynamicRuntime;

namespace engine.social
{
	public class RxGuildErrorEvent : flash.events.Event
	{
		/// <summary>
		/// Other event types leave the message id null. The create and purchase-XP paths cast the
		/// code to uint, so a negative code falls to their default case.
		/// </summary>
		public RxGuildErrorEvent(string type, int error, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
			m_error = error;
			if ((type == ON_GUILD_CREATE_ERROR))
			{
				m_errorMessage = TranslateCreateFail(((uint)(error)));
			}
			 else if ((type == ON_GUILD_INVITE_ERROR))
			{
				m_errorMessage = TranslateInviteError(error);
			}
			 else if ((type == ON_GUILD_PURCHASE_XP_ERROR))
			{
				m_errorMessage = TranslatePurchaseXpError(((uint)(error)));
			}
			
			// Starts empty; AddIds appends to it after construction.
			m_effectedId = new Vector<string>( 0, false);
		}
		
		/// <summary>
		/// Converts each argument with PSConverter.ToString and appends it in call order;
		/// duplicates are kept.
		/// </summary>
		public virtual void AddIds(params object[] ids)
		{
			_root.Array args = PlayScript.Support.CreateVariadicArray(ids);
			string id = default(string);
			_root.Array.ArrayEnumeratorStruct enumerator = _root.Array.GetValueEnumerator(args);
			while ( enumerator.MoveNext() )
			{
				id = PSConverter.ToString( enumerator.Current);
				m_effectedId.push(id);
			}
		}
		
		public virtual Vector<string> GetIds()
		{
			return m_effectedId;
		}
		
		public virtual int GetError()
		{
			return m_error;
		}
		
		public virtual string GetMessageId()
		{
			return m_errorMessage;
		}
		
		/// <summary>
		/// Starts at the generic invite id, so an unknown code is logged and still returns
		/// "guild_error_invite_other".
		/// </summary>
		private string TranslateInviteError(int error)
		{
			string messageId = "guild_error_invite_other";
				switch ( error )
				{
					case RxGuildInviteErrors.ERR_INVITE_BAD_REQUEST :
						{
							messageId = "guild_error_invite_bad_request";
							break;
						}
	
					case RxGuildInviteErrors.ERR_INVITE_NOT_GUILD_MEMBER :
						{
							messageId = "guild_error_invite_guildless";
							break;
						}
	
					case RxGuildInviteErrors.ERR_INVITE_UNSPECIFIED :
						{
							messageId = "guild_error_invite_other";
							break;
						}
	
					case RxGuildInviteErrors.ERR_INVITE_NO_PLAYER_DATA :
						{
							messageId = "guild_error_invite_playerless";
							break;
						}
	
					case RxGuildInviteErrors.ERR_INVITE_CLOSED :
						{
							messageId = "guild_error_invite_closed";
							break;
						}
	
					case RxGuildInviteErrors.ERR_INVITE_UNAUTHORIZED :
						{
							messageId = "guild_error_invite_inviter_full";
							break;
						}
	
					case RxGuildInviteErrors.ERR_ALREADY_IN_GUILD :
						{
							messageId = "guild_error_invite_already_in_guild";
							break;
						}
	
					case RxGuildInviteErrors.ERR_JOIN_INVITE_REQUIRED :
						{
							messageId = "guild_error_invite_needed";
							break;
						}
	
					case RxGuildInviteErrors.ERR_GUILD_FULL :
						{
							messageId = "guild_error_invite_full";
							break;
						}
	
					case RxGuildInviteErrors.ERR_PLAYER_ALREADY_IN_GUILD :
						{
							messageId = "guild_error_invite_join_in_guild";
							break;
						}
	
					case RxGuildInviteErrors.ERR_GUILD_NOT_OPEN_FOR_INVITE :
						{
							messageId = "guild_error_invite_join_other";
							break;
						}
	
					case RxGuildInviteErrors.ERR_INVITE_RESPONSE_FAILED :
						{
							messageId = "guild_error_invite_response_fail";
							break;
						}
	
					case RxGuildInviteErrors.ERR_NOT_ALLOWED :
						{
							messageId = "guild_error_invite_not_allowed";
							break;
						}
	
					default:
						{
							RxLog.Error("Unknown Guild Invite Error", new{error=error});
							break;
						}
	
				}
	
			
			return messageId;
		}
		
		/// <summary>
		/// An unknown reason gets the same id as ERR_UNSPECIFIED and is also logged.
		/// </summary>
		private string TranslateCreateFail(uint reason)
		{
			string messageId;
				switch ( reason )
				{
					case RxGuildErrors.ERR_NOT_ENOUGH_COINS :
						{
							messageId = "guild_error_create_locked";
							break;
						}
					case RxGuildErrors.ERR_NAME_IN_USE :
						{
							messageId = "guild_error_create_name_taken";
							break;
						}
					case RxGuildErrors.ERR_INVALID_NAME :
						{
							messageId = "guild_error_create_name";
							break;
						}
					case RxGuildErrors.ERR_MESSAGE_OF_THE_DAY :
						{
							messageId = "guild_error_create_motd";
							break;
						}
					case RxGuildErrors.ERR_MOTTO :
						{
							messageId = "guild_error_create_motto";
							break;
						}
	
					case RxGuildErrors.ERR_NOT_ENOUGH_DIAMONDS :
						{
							messageId = "guild_error_create_money";
							break;
						}
	
					case RxGuildErrors.ERR_ALREADY_IN_GUILD :
						{
							messageId = "guild_error_create_owner";
							break;
						}
	
					case RxGuildErrors.INTERNAL_ERR_NETWORK_ERROR:
						{
							messageId = "guild_error_create_connection";
							break;
						}
	
	
					case RxGuildErrors.ERR_UNSPECIFIED :
						{
							messageId = "guild_error_create_unknown";
							break;
						}
	
					default:
						{
							RxLog.Error("Unknown Guild Create Error", new{error=reason});
							messageId = "guild_error_create_unknown";
							break;
						}
	
				}
	
			
			return messageId;
		}
		
		/// <summary>
		/// Only insufficient currency has its own message. Invalid-argument errors, network errors
		/// and unknown codes all map to the purchase-failed id, and only the unknown codes are
		/// logged.
		/// </summary>
		private string TranslatePurchaseXpError(uint reason)
		{
			string messageId = null;
				switch ( reason )
				{
					case RxRMErrors.ERR_INSUFFICIENT_CURRENCY :
						{
							messageId = "label_error_insufficient_funds";
							break;
						}
					case RxRMErrors.ERR_INVALID_ARGUMENT:
					case RxRMErrors.INTERNAL_ERR_NETWORK_ERROR:
						{
							messageId = "label_error_purchase_failed";
							break;
						}
	
					default:
						{
							RxLog.Error("Unknown Guild Purchase XP Error", new{error=reason});
							messageId = "label_error_purchase_failed";
							break;
						}
	
				}
			
			return messageId;
		}
		
		private int m_error;
		
		private string m_errorMessage;
		
		/// <summary>
		/// Ids added through AddIds, returned as the same vector by GetIds.
		/// </summary>
		private Vector<string> m_effectedId;
		
		/// <summary>
		/// These type strings decide which translator the constructor runs.
		/// </summary>
		public const string ON_GUILD_INVITE_ERROR = "onGuildInviteError";
		
		public const string ON_GUILD_CREATE_ERROR = "onGuildCreateError";
		
		public const string ON_GUILD_PURCHASE_XP_ERROR = "onGuildPurchaseXpError";
	}

}
