/*
 * Builds a week-by-week billing ledger for one client. DateDict_t.Generate creates one
 * WeeklyInvoice per week, starting on Sunday, from the first pay-plan date through the week that
 * holds the target date. It attaches vacations and billable visits to their weeks, then spreads
 * each payment over the weeks its service range covers. Each invoice works out what the client and
 * the payer owe from its registration and weekly plans plus the visit count, and what they paid
 * from the amounts assigned to it. ClientPayInfo.OnDate adds these invoices up into running totals
 * and gathers the weeks left with a negative balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMN;
using static Sql;
using System.Data;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;

public class WeeklyInvoice
{
	public class ClientPayInfo
	{
		public float ClientAvailable;
		public float ClientOwn;
		public float PayerAvailable;
		public float PayerOwn;
		public float ClientPaid;
		public float ClientYearPaid;
		public float PayerPaid;
		public float WeekPayerDue;
		public float WeekPayerPaid;
		public float WeekClientDue;
		public float WeekClientPaid;
		public ClientOld client;

		public static ClientPayInfo OnDate(ClientOld client, DateTime to)
		{
			ClientPayInfo x = new ClientPayInfo();
			x.client = client;
			// Builds invoices through the week containing to. The parameterless Reload goes one
			// month past now instead.
			x.Reload(new DTime(to));
			var dates = x.Invoices.Keys.ToList();
			dates.Sort();
			// Weeks are walked newest first. The totals do not depend on this order.
			dates.Reverse();
			foreach(var d in dates) {
				WeeklyInvoice i = x.Invoices[d];
				float c = i.BalanceClient;
				float p = i.BalancePayer;
				
				if (to.Year == i.Date.Year) {
					x.ClientYearPaid += i.PaidClient;
				}
				x.ClientPaid += i.PaidClient;
				x.PayerPaid += i.PaidPayer;
				
				// Keys are week-start dates, so the Week fields are filled only when to is exactly
				// such a key. For any other day they stay zero.
				if (d==to) {
					x.WeekClientDue = i.DueClient;
					x.WeekClientPaid = i.PaidClient;
					x.WeekPayerDue = i.DuePayer;
					x.WeekPayerPaid = i.PaidPayer;
				}				
				// A positive balance is an overpayment and adds to the Available total. For
				// example, paid 80 against 100 due gives -20, which adds to ClientOwn and records
				// the week in Own.
				if (c>0) {
					x.ClientAvailable += c;
				} else if (c<0) {
					x.Own[d] = i;
					x.ClientOwn += c;
				}
				if (p > 0) {
					x.PayerAvailable += p;
				} else if (p < 0) {
					x.CoPayerOwn[d] = i;
					x.PayerOwn += p;
				}
					
			}
			return x;
			
		}

		public DateDict_t Invoices { get { return invoices_; } }

		public string FullName
		{
			get
			{
				return client.FullName;
			}
		}
		
		public DateDict_t Own = new DateDict_t();
		public DateDict_t CoPayerOwn = new DateDict_t();
		private DateDict_t invoices_ = new DateDict_t();

		public ClientPayInfo()
		{
		}

		public void Reload()
		{
			Reload(null);
		}
		public void Reload(DTime dt)
		{
			invoices_ = DateDict_t.Generate((dt==null)?DateTime.Now.AddMonths(1):dt.Date, client);
		}
	}

	public class DateDict_t 
		: Dictionary<DateTime, WeeklyInvoice>
	{
		/// <summary>
		/// Moves any day back to the Sunday of its week. A Wednesday looks up the invoice keyed
		/// three days earlier.
		/// </summary>
		public WeeklyInvoice Get(DateTime dt)
		{
			dt = dt.AddDays(-(int)dt.DayOfWeek);
			if (!ContainsKey(dt)) {
				return null;
			}
			return this[dt];
			
		}

		private WeeklyPayment.DateDict_t paydict_ = new WeeklyPayment.DateDict_t();
		public WeeklyPayment.DateDict_t Payments { get { return paydict_; } }
		public static DateDict_t Generate(DateTime to, ClientOld client)
		{
			IDbConnection conn = CMN.Adapt.Open;
			DateDict_t ret = new DateDict_t();
			PayPlanOld.DateDict_t plans = PayPlanOld.Load(client.Id);
			DTime min = plans.FirstDate;
			// A client with no pay plan gets an empty ledger.
			if (min!=null) {
				// Extends to forward to the Saturday that ends its week, so that whole week is
				// included.
				to = to.AddDays(6-(int)to.DayOfWeek);
				List<ClientVisit> visits = new List<ClientVisit>();
				VacationOld.List_t vacations = new VacationOld.List_t();
				bool visits_ok = true;
				// If loading visits or vacations throws, or loading payments fails, no weeks are
				// generated and an empty ledger is returned.
				try {
					visits = ClientVisitFacade.Instance.LoadById(conn, client.Id, to);
						VacationOld.LoadList(CMN.DB.Select("select * from vacations where client = "+client.Id.ToString()+" and date <="+SqlMacros.SqlValue(to), CMN.Adapt.Open), vacations);
				} catch {
					visits_ok = false;
				}
				WeeklyPayment.List_t pays = new WeeklyPayment.List_t();
				visits_ok = (visits_ok)?(WeeklyPayment.LoadList(CMN.Adapt.Open, client.Id, pays)):visits_ok;
				if(visits_ok) {
					// Steps seven days at a time. The invoice constructor moves each date back to
					// its Sunday, so a plan starting midweek still gets that week.
					DateTime cur = min.Date;
					while (cur <= to) {
						WeeklyInvoice nw = new WeeklyInvoice(client, cur, plans.WeekPlan(cur), plans.Registration(cur));
						ret.Add(nw.Date, nw);
						cur = cur.AddDays(7);
					}
					
					// Visits dated inside this window are always billed. Outside it, a visit is
					// billed only if the client is not in group 4 on that day or the visit is
					// marked Afterschool.
					var preKBilledFrom = new DateTime(2011, 8, 10);
					var preKBilledUntil = new DateTime(2014, 8, 6);
					foreach(var v in vacations) {
						// Vacations and visits that fall outside the generated weeks are dropped.
						var d = v.Date.Date; DateTime dt = d.AddDays(-(int)v.Date.Date.DayOfWeek);
						if(ret.ContainsKey(dt)) {
							ret[dt].Vacations.Add(v);
						}											
					}
					foreach(var v in visits) {
						if((v.Date >= preKBilledFrom && v.Date < preKBilledUntil) || !client.InGroup( 4, v.Date) || v.Afterschool) {
							var d = v.Date; DateTime dt = d.AddDays(-(int)v.Date.DayOfWeek);
							if(ret.ContainsKey(dt)) {
								ret[dt].Visits.Add(v);
							}
						}
					}
					// Every payment is indexed by its payment date, even one whose service range
					// touches no invoice.
					foreach (WeeklyPayment p in pays) {
						DateTime d = p.Date;
						if(!ret.Payments.ContainsKey(d)) {
							ret.Payments[d] = new WeeklyPayment.List_t();
						}
						ret.Payments[d].Add(p);
						List<WeeklyInvoice> invs = new List<WeeklyInvoice>();
						// Gathers each invoice from the Sunday of DateFrom through DateTo, once
						// each.
						for(DateTime pd = p.DateFrom.Date.AddDays(-(int)p.DateFrom.Date.DayOfWeek); pd <= p.DateTo.Date; pd = pd.AddDays(7)) {
							WeeklyInvoice i = ret.Get(pd);
							if (i!=null && !invs.Contains(i)) {
								invs.Add(i);
							}
						}
						float pcl = 0;
						float ppc = 0;
						// Every week but the last gets the smaller of what remains and that week's
						// due, and the last week takes whatever is left. With 250 over three weeks
						// due 100 each, the split is 100, 100, 50; with 350 it is 100, 100, 150.
						// PayerId 0 means the client paid; any other id means the payer paid.
						for(int ii =0 ; ii < invs.Count; ii++) {
							if (ii==invs.Count-1) {
								if (p.PayerId==0) {
									invs[ii].ClientPayments.Add(p, p.Amount - pcl);
								} else {
									invs[ii].PayerPayments.Add(p, p.Amount - ppc);
								}
							} else {
								if (p.PayerId==0) {
									float pm = p.Amount - pcl;
									if (invs[ii].DueClient < pm) {
										pm = invs[ii].DueClient;
									}
									pcl += pm;
									invs[ii].ClientPayments.Add(p, pm);
								} else if(p.PayerId>0) {
									float pm = p.Amount - ppc;
									if (invs[ii].DuePayer < pm) {
										pm = invs[ii].DuePayer;
									}
									ppc += pm;
									invs[ii].PayerPayments.Add(p, pm);
								}
							} 
						}
					}
				}
			}
			return ret;
		}
	}

	private DateTime date_;
	private ClientOld  client_;
	private PayPlanOld weekPlan_;
	private PayPlanOld regPlan_;
	private VacationOld.List_t vacations_ = new VacationOld.List_t();
	private List<ClientVisit> visits_ = new List<ClientVisit>();
	private WeeklyPayment.AmountDict_t clientPayments_ = new WeeklyPayment.AmountDict_t();
	private WeeklyPayment.AmountDict_t payerPayments_ = new WeeklyPayment.AmountDict_t();

	public WeeklyInvoice(ClientOld client, DateTime date, PayPlanOld week, PayPlanOld reg)
	{
		// Stores the Sunday on or before date as the invoice's week start.
		date_ = date.AddDays(-(int)date.DayOfWeek);
		client_ = client;
		weekPlan_ = week;
		regPlan_ = reg;
	}

	public float PaidClient
	{
		get
		{
			float f = 0;
			foreach(var p in clientPayments_.Values) {
				f += p;
			}
			// Sums this invoice's share of each payment and rounds to cents.
			return (float)Math.Round(f, 2);
		}
	}
	public float PaidPayer
	{
		get
		{
			float f = 0;
			foreach(var p in payerPayments_.Values) {
				f += p;
			}
			return (float)Math.Round(f, 2);
		}
	}

	public float BalanceClient
	{
		get 
		{
			return PaidClient - DueClient;
		}
	}
	public float BalancePayer
	{
		get
		{
			return PaidPayer - DuePayer;
		}
	}

	/// <summary>
	/// Registration amount plus the weekly plan's charge for the number of visits attached by
	/// Generate.
	/// </summary>
	public float DueClient 
	{
		get 
		{
			float f = 0;
			if (regPlan_!=null) {
				f+= regPlan_.Amount;
			}
			if (weekPlan_!=null) {
				f += weekPlan_.CalcAmount(visits_.Count);
			}
			return f;
		}
	}
	public float DuePayer 
	{
		get 
		{
			float f = 0;
			if (regPlan_ !=null) {
				f+= regPlan_.CoAmount;
			}
			if (weekPlan_!=null) {
				f += weekPlan_.CalcCoAmount(visits_.Count);
			}
			return f;
			
		}
	}
	
	public ClientOld Client { get { return client_; } }
	public DateTime Date { get { return date_; } }
	public DateTime DateTo { get { return date_.AddDays(6); } }
	/// <summary>
	/// The plan's flat weekly amount. Unlike DueClient, it does not depend on the visit count.
	/// </summary>
	public float Amount 
	{
		get 
		{
			if (weekPlan_==null) {
				return 0;
			} else {
				return weekPlan_.Amount;
			}
		}
	}
	public float CoAmount 
	{
		get 
		{
			if (weekPlan_==null) {
				return 0;
			} else {
				return weekPlan_.CoAmount;
			}
		}
	}
	public float Registration 
	{
		get 
		{
			return (regPlan_==null)?0:regPlan_.Amount;
		}
	}

	public List<ClientVisit> Visits { get { return visits_; } }
	public VacationOld.List_t Vacations { get { return vacations_; } }
	public uint PayerId { get { return (weekPlan_==null)?0:weekPlan_.PayerId; } }
	public PayPlanOld WeekPlan { get { return weekPlan_; } }
	public PayPlanOld RegistrationPlan { get { return regPlan_; } }
	public WeeklyPayment.AmountDict_t ClientPayments { get { return clientPayments_; } }
	public WeeklyPayment.AmountDict_t PayerPayments { get { return payerPayments_; } }

}
