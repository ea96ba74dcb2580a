/*
 * Keeps one character's simulation state on top of a persisted Youtuber record held in data, and
 * advances it over game time. UpdateStatus is the per-tick entry point. It passes the elapsed game
 * days to UpdateAttributes, which moves energy, hunger, social life and motivation by per-action
 * daily rates taken from instance overrides or the static tables. It then runs the timer logic of
 * the current action (rest, course, job, study, exam, composition, chat, party) and usually
 * returns the action to Idle through setAction. Experience from videos and channels flows through
 * AddMainExp and incYoutuberChannelExperience into UpdateYoutuberMainLevel, which turns experience
 * into levels on a power curve and grants talent points. A contracted collaborator is held at or
 * below the main player's level and experience in the experience and video-skill gain paths.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class YoutuberController
{
	/// <summary>
	/// Name pool for GetRandomName when the sex is Male; every entry has the same chance of being
	/// picked.
	/// </summary>
	private static string[] maleNames= new string[]{"Aaden", "Aarav", "Aaron", "Abdiel", "Abdullah", "Abel", "Abraham", "Abram", "Ace", "Adam", "Adan", "Addison", 
																											        "Aden", "Aditya", "Adolfo", "Adonis", "Adrian", "Adriel", "Adrien", "Aedan", "Agustin", "Ahmad", "Ahmed", 
																									"Aidan", "Aiden", "Aidyn", "Alan", "Albert", "Alberto", "Alden", "Aldo", "Alec", "Alejandro", "Alessandro", 
																				  "Alex", "Alexander", "Alexis", "Alexzander", "Alfonso", "Alfred", "Alfredo", "Ali", "Alijah", "Allan", "Allen", "Alonso", 
													   					      "Alonzo", "Alvaro", "Alvin", "Amare", "Amari", "Amir", "Anderson", "Andre", "Andrea", "Andreas", "Andres", "Andrew", "Andy", 
							"Angel", "Angelo", "Anthony", "Antoine", "Anton", "Antonio", "Antony", "Antwan", "Ari", "Ariel", "Arjun", "Arlie", "Armando", "Armani", "Arnav", 
							"Aron", "Arthur", "Arturo", "Aryan", "Asa", "Asher", "Ashton", "Atticus", "August", "Augustine", "Augustus", "Austin", "Avery", "Axel", "Ayaan", "Aydan", "Ayden", "Aydin", 
				"Bailey", "Baron", "Barrett", "Beau", "Beckett", "Beckham", "Ben", "Benjamin", "Bennett", "Bennie", "Bentley", "Bernard", "Billie", "Billy", "Blaine", "Blake", "Blaze", "Bo", "Bobby", "Boston", 
				"Braden", "Bradley", "Brady", "Bradyn", "Braeden", "Braedon", "Braiden", "Branden", "Brandon", "Branson", "Braxton", "Brayan", "Brayden", "Braydon", "Braylen", "Braylon", 
				"Brendan", "Brenden", "Brendon", "Brennan", "Brennen", "Brent", "Brenton", "Brett", "Brian", "Brice", "Bridger", "Brock", "Broderick", "Brodie", "Brody", "Brogan", "Bronson", "Brooks", "Bruce", "Bruno", "Bryan", "Bryant", "Bryce", "Brycen", "Bryson", "Buddy", "Byron", 
  			"Cade", "Caden", "Cael", "Caiden", "Cale", "Caleb", "Callum", "Calvin", "Camden", "Cameron", "Camren", "Camron", "Camryn", "Cannon", "Carl", "Carlo", "Carlos", "Carlton", "Carmelo", "Carsen", "Carson", "Carter", 
  			"Case", "Casey", "Cash", "Cason", "Cassius", "Cayden", "Cedric", "Cesar", "Chace", "Chad", "Chaim", "Chance", "Chandler", "Charles", "Charley", "Charlie", "Chase", "Chaz", "Chris", "Christian", "Christopher", "Clarence", "Clark", "Clay", "Clayton", "Clinton", "Coby", "Cody", "Cohen", "Colby", "Cole", "Coleman", "Colin", "Collin", "Colt", "Colten", "Colton", "Conner", "Connor", "Conor", "Conrad", "Cooper", "Corbin", "Cordell", "Corey", "Cornelius", "Cortez", "Cory", "Craig", 
  			"Cristian", "Cristofer", "Cristopher", "Cruz", "Cullen", "Curtis", "Cyrus", "Dakota", "Dale", "Dallas", "Dalton", "Damari", "Damarion", "Damian", "Damien", "Damion", "Damon", "Dane", "Dangelo", "Daniel", "Danilo", "Danny", "Dante", "Darian", "Darien", "Darin", "Dario", "Darion", "Darius", "Darnell", "Daron", "Darrell", "Darren", "Darryl", "Darwin", "Daryl", "Dashawn", "Dave", "Davian", "David", "Davin", "Davion", "Davis", "Davon", "Dawson", "Dax", "Dayton", "Deacon", "Dean", "Deandre", "Deangelo", "Declan", "Deegan", "Delbert", "Demarcus", "Demarion", "Demetrius", "Dennis", "Denver", "Denzel", "Deon", "Derek", "Dereon", "Derick", "Derrick", "Deshawn", "Desmond", "Devan", "Deven", "Devin", "Devon", "Devyn", "Dewayne", "Dexter", "Diego", "Dillan", "Dillon", "Dino", "Dirk", "Domenic", "Dominic", "Dominick", "Dominik", "Dominique", "Don", "Donald", "Donavan", "Donovan", "Donte", "Dorian", "Douglas", "Drake", "Draven", "Drew", "Duncan", "Dustin", "Dusty", "Dwayne", "Dylan", 
					   			 "Ean", "Easton", "Eddie", "Eden", "Edgar", "Eduardo", "Edward", "Edwin", "Efrain", "Efren", "Elden", "Eli", "Elian", "Elias", "Eliezer", "Elijah", "Elisha", "Elliot", "Elliott", "Ellis", "Elmer", "Elvis", "Emanuel", "Emerson", "Emery", "Emile", "Emiliano", "Emilio", "Emmanuel", "Emmett", "Enrique", "Enzo", "Eric", "Erich", "Erick", "Erik", "Ernest", "Ernesto", "Ervin", "Esteban", "Ethan", "Ethen", "Eugene", "Eusebio", "Evan", "Everett", "Ezekiel", "Ezequiel", "Ezra", 
					   	   "Fabian", "Felipe", "Felix", "Fermin", "Fernando", "Finley", "Finn", "Finnegan", "Fisher", "Fletcher", "Foster", "Francis", "Francisco", "Franco", "Frank", "Frankie", "Franklin", "Freddy", "Frederick", "Fredrick", 
					   			 "Gabo", "Gabriel", "Gael", "Gage", "Gaige", "Gail", "Garret", "Garrett", "Gary", "Gauge", "Gaven", "Gavin", "Gavyn", "George", "Geovanni", "Gerald", "Gerardo", "German", "Giancarlo", "Gianni", "Gideon", "Gilbert", "Gilberto", "Gino", "Giovani", "Giovanni", "Giovanny", "Giuseppe", "Glenn", "Gordon", "Grady", "Graham", "Grant", "Grayson", "Greg", "Gregorio", "Gregory", "Greyson", "Griffin", "Guillermo", "Gunnar", "Gunner", "Gustavo", 
								 "Hai", "Haiden", "Hamza", "Hank", "Harley", "Harold", "Harper", "Harrison", "Harry", "Hassan", "Hayden", "Heath", "Hector", "Henry", "Herbert", "Hershel", "Hezekiah", "Hilario", "Holden", "Horacio", "Houston", "Howard", "Hudson", "Hugh", "Hugo", "Humberto", "Hunter", "Hyman", 
					   	   "Ian", "Ibrahim", "Ignacio", "Immanuel", "Irvin", "Irving", "Irwin", "Isaac", "Isai", "Isaiah", "Isaias", "Ishaan", "Isiah", "Ismael", "Israel", "Issac", "Ivan", "Izaiah", "Izayah", 
				  "Jabari", "Jace", "Jack", "Jackson", "Jacob", "Jacoby", "Jaden", "Jadiel", "Jadon", "Jadyn", "Jaeden", "Jagger", "Jaiden", "Jaidyn", "Jaime", "Jair", "Jairo", "Jake", "Jakob", "Jakobe", "Jalen", "Jamal", "Jamar", "Jamarcus", "Jamari", "Jamarion", "Jamel", "James", "Jameson", "Jamie", "Jamir", "Jamison", "Jan", "Jaquan", "Jared", "Jarod", "Jaron", "Jarrett", "Jase", "Jasiah", "Jason", "Jasper", "Jaume", "Javier", "Javion", "Javon", 
						"Jax", "Jaxon", "Jaxson", "Jay", "Jayce", "Jaydan", "Jayden", "Jaydin", "Jaydon", "Jaylan", "Jaylen", "Jaylin", "Jaylon", "Jayson", "Jayvion", "Jayvon", "Jean", "Jefferson", "Jeffery", "Jeffrey", "Jeffry", "Jensen", "Jerald", "Jeramiah", "Jeremiah", "Jeremy", "Jerimiah", "Jermaine", "Jerome", "Jerry", "Jesse", "Jessie", "Jesus", "Jett", "Jewel", "Jewell", "Jimmy", "Joan", "Joaquin", "Joe", "Joel", "Joey", "Johan", "John", "Johnathan", "Johnathon", "Johnny", "Jon", "Jonah", "Jonas", "Jonathan", "Jonathon", "Jordan", "Jorden", "Jordi", "Jordon", "Jordyn", "Jorge", "Jose", "Joseph", "Josh", "Joshua", "Josiah", "Josue", "Jovan", "Jovani", "Jovanni", "Jovanny", "Jovany", "Juan", "Judah", "Jude", "Judson", "Julian", "Julien", "Julio", "Julius", "Junior", "Justice", "Justin", "Justus",
					"Kade", "Kaden", "Kadin", "Kadyn", "Kaeden", "Kael", "Kai", "Kaiden", "Kale", "Kaleb", "Kamari", "Kamden", "Kameron", "Kamren", "Kamron", "Kane", "Kareem", "Karson", "Karter", "Kasen", "Kasey", "Kash", "Kason", "Kayden", "Keagan", "Keaton", "Keegan", "Keenan", "Keith", "Kellen", "Kelton", "Kelvin", "Kendall", "Kendrick", "Kenneth", "Kennith", "Kenny", "Kenyon", "Keon", "Keshawn", "Keven", "Kevin", "Keyon", "Khalil", "Kian", "Kieran", "Kieth", "Killian", "Kim", "King", "Kingston", "Kobe", "Kody", "Koen", "Kolby", "Kole", "Kolten", "Kolton", "Konner", "Konnor", "Korbin", "Kory", "Krish", "Kristian", "Kristofer", "Kristopher", "Kyan", "Kylan", "Kyle", "Kyler", "Kymani", "Kyson", 
						"Lamar", "Lamont", "Lance", "Landen", "Landin", "Landon", "Landyn", "Lane", "Larry", "Lavern", "Lawerence", "Lawrence", "Lawson", "Layne", "Layton", "Lazaro", "Leandro", "Lee", "Leland", "Lennon", "Leo", "Leon", "Leonard", "Leonardo", "Leonel", "Leonidas", "Leroy", "Lester", "Levi", "Lewis", "Liam", "Lincoln", "Logan", "London", "Lorenzo", "Louis", "Luca", "Lucas", "Lucian", "Luciano", "Lucius", "Luis", "Luka", "Lukas", "Luke", "Lyndon", "Lyric", 
						   		"Madden", "Maddox", "Makai", "Makhi", "Malachi", "Malakai", "Malaki", "Malcolm", "Malik", "Manuel", "Marc", "Marcel", "Marcelo", "Marco", "Marcos", "Marcus", "Mariano", "Mario", "Mark", "Markus", "Marley", "Marlon", "Marques", "Marquis", "Marquise", "Marshall", "Martin", "Marvin", "Mary", "Mason", "Mateo", "Mathew", "Mathias", "Matias", "Matteo", "Matthew", "Matthias", "Maurice", "Mauricio", "Maverick", "Max", "Maxim", "Maximilian", "Maximillian", "Maximo", "Maximus", "Maxwell", "Mekhi", "Melvin", "Memphis", "Messiah", "Micah", "Michael", "Micheal", "Miguel", "Mike", "Miles", "Milo", "Milton", "Miquel", "Misael", "Mitchell", "Mohamed", "Mohammad", "Mohammed", "Moises", "Morgan", "Moses", "Moshe", "Muhammad", "Myles", "Myron", 
						   			"Nacho", "Nash", "Nasir", "Nathan", "Nathanael", "Nathanial", "Nathaniel", "Nathen", "Nehemiah", "Neil", "Nelson", "Newton", "Nicholas", "Nick", "Nickolas", "Nico", "Nicolas", "Nigel", "Nikhil", "Niko", "Nikolai", "Nikolas", "Noah", "Noe", "Noel", "Nolan", "Norbert", "Norman", 
						   			"Octavio", "Odin", "Odis", "Olen", "Olin", "Oliver", "Omar", "Omari", "Orion", "Orlando", "Oscar", "Osvaldo", "Oswaldo", "Otto", "Owen", 
						   		"Pablo", "Parker", "Patrick", "Paul", "Paxton", "Payton", "Pedro", "Perry", "Peter", "Peyton", "Philip", "Phillip", "Phoenix", "Pierce", "Pierre", "Porter", "Pranav", "Preston", "Prince", 
						   	"Quentin", "Quim", "Quincy", "Quinn", "Quinten", "Quintin", "Quinton", 
					  "Rafael", "Raiden", "Raleigh", "Ralph", "Ramiro", "Ramon", "Randall", "Randy", "Raphael", "Rashad", "Raul", "Ray", "Rayan", "Raymond", "Reagan", "Reece", "Reed", "Reese", "Reggie", "Reginald", "Reid", "Reilly", "Remington", "Renato", "Rene", "Reuben", "Rex", "Rey", "Reynaldo", "Rhett", "Rhys", "Ricardo", "Richard", "Ricky", "Rigoberto", "Riley", "Rishi", "River", "Robbie", "Robert", "Roberto", "Rocco", "Rod", "Roderick", "Rodney", "Rodolfo", "Rodrigo", "Rogelio", "Roger", "Rohan", "Roland", "Rolando", "Roman", "Romeo", "Ronald", "Ronan", "Ronin", "Ronnie", "Rory", "Roscoe", "Ross", "Rowan", "Roy", "Royce", "Ruben", "Rubin", "Rudy", "Rupert", "Russell", "Ryan", "Ryder", "Ryker", "Rylan", "Ryland", "Rylee",
							"Sage", "Sal", "Salvador", "Salvatore", "Sam", "Samir", "Sammy", "Samson", "Samual", "Samuel", "Sandy", "Santiago", "Santino", "Santos", "Saul", "Savion", "Sawyer", "Scott", "Scottie", "Seamus", "Sean", "Sebastian", "Semaj", "Sergio", "Seth", "Seymour", "Shamar", "Shane", "Shaun", "Shawn", "Sheldon", "Sidney", "Silas", "Simeon", "Simon", "Sincere", "Skylar", "Skyler", "Slade", "Solomon", "Sonny", "Soren", "Spencer", "Stanley", "Stephen", "Sterling", "Steve", "Steven", "Stuart", "Sullivan", "Sydney", 
							"Talan", "Talon", "Tanner", "Tate", "Taylor", "Teagan", "Terrance", "Terrell", "Terrence", "Terry", "Thaddeus", "Theodore", "Thomas", "Timothy", "Titus", "Tobias", "Toby", "Todd", "Tomas", "Tommy", "Tony", "Tory", "Toti", "Trace", "Tracy", "Travis", "Trent", "Trenton", "Trevin", "Trevon", "Trevor", "Trey", "Tripp", "Tristan", "Tristen", "Tristian", "Tristin", "Triston", "Troy", "Trystan", "Tucker", "Turner", "Ty", "Tyler", "Tyree", "Tyrell", "Tyrese", "Tyrone", "Tyshawn", "Tyson", 
								"Ulises", "Uriah", "Uriel", "Urijah", "Valentin", "Valentino", "Van", "Vance", "Vaughn", "Vicente", "Victor", "Vince", "Vincent", "Virgil", "Virgilio", 
							"Wade", "Walker", "Wally", "Walter", "Walton", "Warren", "Waylon", "Wayne", "Wesley", "Weston", "Will", "Willard", "William", "Willie", "Willy", "Wilmer", "Wilson", "Winston", "Wyatt", "Xander", "Xavier", "Xzavier", "Yadiel", "Yael", "Yahir", "Yair", "Yandel", "Yosef", "Yurem", "Yusuf", 
					"Zachariah", "Zachary", "Zachery", "Zack", "Zackary", "Zackery", "Zaid", "Zaiden", "Zain", "Zaire", "Zander", "Zane", "Zavier", "Zayden", "Zayne", "Zechariah", "Zion"};

	
	/// <summary>
	/// Name pool used by GetRandomName for any sex other than Male; the two arrays are independent,
	/// so a name may appear in both.
	/// </summary>
	private static string[] femaleNames = new string[]{
		"Aaliyah", "Abagail", "Abbey", "Abbie", "Abbigail", "Abby", "Abigail", "Abigayle", "Abril", "Ada", "Adalyn", "Adalynn", "Addison", "Addisyn", "Addyson", "Adelaide", "Adeline", "Adelyn", "Adison", "Adriana", "Adrianna", "Adrienne", "Adyson", "Aileen", "Aimee", "Ainsley", "Aisha", "Aiyana", "Akira", "Alaina", "Alana", "Alani", "Alanna", "Alannah", "Alayna", "Aleah", "Aleena", "Alejandra", "Alena", "Alessandra", "Alexa", "Alexandra", "Alexandria", "Alexia", "Alexis", "Alexus", "Ali", "Alia", "Aliana", "Alice", "Alicia", "Alina", "Alisa", "Alisha", "Alison", "Alissa", "Alisson", "Alivia", "Aliya", "Aliyah", "Aliza", "Allie", "Allison", "Allisson", "Ally", "Allyson", "Alma", "Alondra", "Alyson", "Alyssa", "Alyvia", "Amanda", "Amani", "Amara", "Amari", "Amaris", "Amaya", "Amber", "Amelia", "Amelie", "America", "Amiah", "Amina", "Amira", "Amirah", "Amiya", "Amiyah", "Amy", "Amya", "Ana", "Anabel", "Anabella", "Anabelle", "Anahi", "Anastasia", "Anaya", "Andrea", "Angel", "Angela", "Angelica", "Angelina", "Angeline", "Angelique", "Angie", "Anika", "Aniya", "Aniyah", "Ann", "Anna", "Annabel", "Annabella", "Annabelle", "Annalise", "Anne", "Annie", "Annika", "Ansley", "Anya", "April", "Arabella", "Araceli", "Aracely", "Areli", "Arely", "Aria", "Ariana", "Arianna", "Ariel", "Ariella", "Arielle", "Armani", "Aryana", "Aryanna", "Ashanti", "Ashlee", "Ashleigh", "Ashley", "Ashly", "Ashlyn", "Ashlynn", "Ashtyn", "Asia", "Aspen", "Athena", "Aubree", "Aubrey", "Aubrie", "Audrey", "Audrina", "Aurora", "Autumn", "Ava", "Avah", "Averi", "Averie", "Avery", "Ayana", "Ayanna", "Ayla", "Aylin", "Azaria", "Azul", 
		"Bailee", "Bailey", "Barbara", "Baylee", "Beatrice", "Belen", "Belinda", "Bella", "Bethany", "Bianca", "Braelyn", "Breanna", "Brenda", "Brenna", "Bria", "Briana", "Brianna", "Bridget", "Brielle", "Briley", "Brisa", "Britney", "Brittany", "Brooke", "Brooklyn", "Brooklynn", "Bryanna", "Brylee", "Brynlee", "Brynn", 
		"Cadence", "Cailyn", "Caitlin", "Caitlyn", "Cali", "Callie", "Cameron", "Camila", "Camilla", "Camille", "Campbell", "Camryn", "Cara", "Carina", "Carissa", "Carla", "Carlee", "Carleigh", "Carley", "Carlie", "Carly", "Carmen", "Carolina", "Caroline", "Carolyn", "Casey", "Cassandra", "Cassidy", "Cassie", "Catalina", "Catherine", "Caylee", "Cecelia", "Cecilia", "Celeste", "Celia", "Chana", "Chanel", "Charity", "Charlee", "Charlie", "Charlize", "Charlotte", "Chasity", "Chaya", "Chelsea", "Cherish", "Cheyanne", "Cheyenne", "Chloe", "Christina", "Christine", "Ciara", "Cierra", "Cindy", "Claire", "Clara", "Clare", "Clarissa", "Claudia", "Cloe", "Cora", "Corinne", "Courtney", "Cristal", "Cristina", "Crystal", "Cynthia", 
		"Dahlia", "Daisy", "Dakota", "Dalia", "Damaris", "Dana", "Dania", "Danica", "Daniela", "Daniella", "Danielle", "Danika", "Danna", "Daphne", "Dayami", "Dayana", "Dayanara", "Deanna", "Deborah", "Deja", "Delaney", "Delilah", "Denise", "Denisse", "Desirae", "Desiree", "Destinee", "Destiney", "Destiny", "Diamond", "Diana", "Dixie", "Diya", "Dominique", "Donna", "Dulce", "Dylan", 
		"Eden", "Edith", "Eileen", "Elaina", "Elaine", "Eleanor", "Elena", "Eliana", "Elianna", "Elisa", "Elisabeth", "Elise", "Eliza", "Elizabeth", "Ella", "Elle", "Ellen", "Elliana", "Ellie", "Elsa", "Elsie", "Elyse", "Emelia", "Emely", "Emerson", "Emery", "Emilee", "Emilia", "Emilie", "Emily", "Emma", "Emmalee", "Emmy", "Erica", "Erika", "Erin", "Esmeralda", "Esperanza", "Essence", "Esther", "Estrella", "Eva", "Evangeline", "Eve", "Evelin", "Evelyn", "Evie", 
		"Faith", "Fatima", "Felicity", "Fernanda", "Finley", "Fiona", "Frances", "Francesca", "Frida", 
		"Gabriela", "Gabriella", "Gabrielle", "Gemma", "Genesis", "Genevieve", "Georgia", "Gia", "Giada", "Giana", "Gianna", "Gillian", "Gina", "Giovanna", "Giselle", "Gisselle", "Giuliana", "Gloria", "Grace", "Gracelyn", "Gracie", "Greta", "Gretchen", "Guadalupe", "Gwendolyn", 
		"Hadassah", "Hadley", "Hailee", "Hailey", "Hailie", "Haleigh", "Haley", "Halle", "Hallie", "Hana", "Hanna", "Hannah", "Harley", "Harmony", "Harper", "Haven", "Hayden", "Haylee", "Hayley", "Haylie", "Hazel", "Heather", "Heaven", "Heidi", "Heidy", "Helen", "Helena", "Hillary", "Holly", "Hope", 
		"Iliana", "Imani", "India", "Ingrid", "Ireland", "Irene", "Iris", "Isabel", "Isabela", "Isabell", "Isabella", "Isabelle", "Isis", "Isla", "Itzel", "Ivy", "Iyana", "Izabella", "Izabelle", 
		"Jacey", "Jacqueline", "Jacquelyn", "Jada", "Jade", "Jaden", "Jadyn", "Jaelyn", "Jaelynn", "Jaida", "Jaiden", "Jaidyn", "Jakayla", "Jaliyah", "Jamie", "Jamiya", "Jamya", "Janae", "Jane", "Janelle", "Janessa", "Janet", "Janiah", "Janiya", "Janiyah", "Jaqueline", "Jaslene", "Jaslyn", "Jasmin", "Jasmine", "Jaycee", "Jayda", "Jayden", "Jayla", "Jaylah", "Jaylee", "Jayleen", "Jaylen", "Jaylene", "Jaylin", "Jaylyn", "Jaylynn", "Jazlene", "Jazlyn", "Jazlynn", "Jazmin", "Jazmine", "Jazmyn", "Jenna", "Jennifer", "Jenny", "Jessica", "Jessie", "Jewel", "Jillian", "Jimena", "Joanna", "Jocelyn", "Jocelynn", "Johanna", "Jolie", "Jordan", "Jordin", "Jordyn", "Joselyn", "Josephine", "Josie", "Joslyn", "Journey", "Joy", "Joyce", "Judith", "Julia", "Juliana", "Julianna", "Julianne", "Julie", "Juliet", "Juliette", "Julissa", "June", "Justice", "Justine", 
		"Kadence", "Kaelyn", "Kaia", "Kaila", "Kailee", "Kailey", "Kailyn", "Kaitlin", "Kaitlyn", "Kaitlynn", "Kaiya", "Kaleigh", "Kaley", "Kali", "Kaliyah", "Kallie", "Kamari", "Kamila", "Kamora", "Kamryn", "Kara", "Karen", "Karina", "Karissa", "Karla", "Karlee", "Karley", "Karli", "Karlie", "Karly", "Karma", "Karsyn", "Kasey", "Kassandra", "Kassidy", "Kate", "Katelyn", "Katelynn", "Katherine", "Kathleen", "Kathryn", "Kathy", "Katie", "Katrina", "Kaya", "Kayden", "Kaydence", "Kayla", "Kaylah", "Kaylee", "Kayleigh", "Kaylen", "Kayley", "Kaylie", "Kaylin", "Kaylyn", "Kaylynn", "Keely", "Keira", "Kelly", "Kelsey", "Kelsie", "Kendal", "Kendall", "Kendra", "Kenley", "Kenna", "Kennedi", "Kennedy", "Kenya", "Kenzie", "Keyla", "Khloe", "Kiana", "Kianna", "Kiara", "Kiera", "Kierra", "Kiersten", "Kiley", "Kimberly", "Kimora", "Kinley", "Kinsley", "Kira", "Kirsten", "Krista", "Kristen", "Kristin", "Kristina", "Krystal", "Kyla", "Kylee", "Kyleigh", "Kylie", "Kyra", 
		"Lacey", "Laci", "Laila", "Lailah", "Lainey", "Lana", "Laney", "Lara", "Larissa", "Laura", "Laurel", "Lauren", "Lauryn", "Layla", "Laylah", "Lea", "Leah", "Leanna", "Leia", "Leila", "Leilani", "Lena", "Leslie", "Lesly", "Leticia", "Lexi", "Lexie", "Leyla", "Lia", "Liana", "Libby", "Liberty", "Lila", "Lilah", "Lilia", "Lilian", "Liliana", "Lilianna", "Lillian", "Lilliana", "Lillianna", "Lillie", "Lilly", "Lily", "Lilyana", "Lina", "Linda", "Lindsay", "Lindsey", "Lisa", "Litzy", "Livia", "Lizbeth", "Lizeth", "Logan", "Lola", "London", "Londyn", "Lorelai", "Lorelei", "Lorena", "Lucia", "Luciana", "Lucille", "Lucy", "Luna", "Luz", "Lydia", "Lyla", "Lyric", 
		"Macey", "Maci", "Macie", "Mackenzie", "Macy", "Madalyn", "Madalynn", "Maddison", "Madeleine", "Madeline", "Madelyn", "Madelynn", "Madilyn", "Madilynn", "Madison", "Madisyn", "Madyson", "Maeve", "Magdalena", "Maggie", "Maia", "Makaila", "Makayla", "Makena", "Makenna", "Makenzie", "Maleah", "Malia", "Maliyah", "Mallory", "Mara", "Mareli", "Marely", "Maren", "Margaret", "Maria", "Mariah", "Mariam", "Mariana", "Marianna", "Maribel", "Marie", "Mariela", "Marilyn", "Marin", "Marina", "Marisa", "Marisol", "Marissa", "Maritza", "Mariyah", "Marlee", "Marlene", "Marley", "Marlie", "Martha", "Mary", "Maryjane", "Matilda", "Mattie", "Maya", "Mayra", "Mckayla", "Mckenna", "Mckenzie", "Mckinley", "Meadow", "Megan", "Meghan", "Melanie", "Melany", "Melina", "Melissa", "Melody", "Mercedes", "Meredith", "Mia", "Miah", "Micaela", "Micah", "Michaela", "Michelle", "Mikaela", "Mikayla", "Mila", "Milagros", "Miley", "Mina", "Mira", "Miracle", "Miranda", "Mireya", "Miriam", "Miya", "Mollie", "Molly", "Monica", "Monique", "Monserrat", "Morgan", "Moriah", "Mya", "Myah", "Myla", "Mylee", "Mylie", 
		"Nadia", "Naima", "Nancy", "Naomi", "Natalee", "Natalia", "Natalie", "Nataly", "Natalya", "Natasha", "Nathalia", "Nathalie", "Nathaly", "Nayeli", "Nevaeh", "Neveah", "Nia", "Nicole", "Nina", "Noelle", "Noemi", "Nola", "Nora", "Norah", "Nyasia", "Nyla", "Nylah", 
		"Olive", "Olivia", 
		"Paige", "Paisley", "Paityn", "Paloma", "Pamela", "Paola", "Paris", "Parker", "Patience", "Patricia", "Paula", "Paulina", "Payten", "Payton", "Penelope", "Perla", "Peyton", "Phoebe", "Phoenix", "Piper", "Precious", "Presley", "Princess", "Priscilla", 
		"Quinn", 
		"Rachael", "Rachel", "Raegan", "Raelynn", "Raina", "Raquel", "Raven", "Rayna", "Rayne", "Reagan", "Rebecca", "Rebekah", "Reese", "Regan", "Regina", "Reina", "Renee", "Reyna", "Rhianna", "Rihanna", "Riley", "Riya", "Rory", "Rosa", "Rose", "Roselyn", "Rosemary", "Rowan", "Rubi", "Ruby", "Ruth", "Ryan", "Ryann", "Rylee", "Ryleigh", "Rylie", 
		"Sabrina", "Sadie", "Sage", "Saige", "Salma", "Samantha", "Samara", "Sanaa", "Sanai", "Sandra", "Saniya", "Saniyah", "Sara", "Sarah", "Sarahi", "Sarai", "Sariah", "Sasha", "Savanah", "Savanna", "Savannah", "Scarlet", "Scarlett", "Selah", "Selena", "Selina", "Serena", "Serenity", "Shania", "Shaniya", "Shannon", "Sharon", "Shayla", "Shaylee", "Shayna", "Shea", "Shelby", "Sherlyn", "Shiloh", "Shirley", "Shyann", "Shyanne", "Shyla", "Sidney", "Siena", "Sienna", "Sierra", "Simone", "Skye", "Skyla", "Skylar", "Skyler", "Sloane", "Sofia", "Sonia", "Sophia", "Sophie", "Stacy", "Stella", "Stephanie", "Stephany", "Summer", "Susan", "Sydnee", "Sydney", "Sylvia", 
		"Tabitha", "Talia", "Taliyah", "Tamara", "Tamia", "Tania", "Taniya", "Taniyah", "Tanya", "Tara", "Taryn", "Tatiana", "Tatum", "Taylor", "Teagan", "Teresa", "Tess", "Tessa", "Thalia", "Theresa", "Tia", "Tiana", "Tianna", "Tiara", "Tiffany", "Tori", "Trinity", 
		"Valentina", "Valeria", "Valerie", "Valery", "Vanessa", "Veronica", "Victoria", "Violet", "Virginia", "Vivian", "Viviana", "Wendy", "Whitney", "Willow", "Ximena", "Xiomara", "Yadira", "Yamilet", "Yareli", "Yaretzi", "Yaritza", "Yasmin", "Yasmine", "Yazmin", "Yesenia", "Yoselin", "Yuliana", "Zaniyah", "Zara", "Zaria", "Zariah", "Zion", "Zoe", "Zoey", "Zoie"		
		};
	
	/// <summary>
	/// Set by SetPlayerStateManager. The RespondingComments branch of UpdateStatus reports progress
	/// through it, so it must be assigned before that action is ticked.
	/// </summary>
	PlayerStateManager myplayerStateManager;


#region class_members


	/// <summary>
	/// Shared by the three rate tables and the per-instance override dictionaries, so
	/// YoutuberAction keys are compared and hashed by their integer value.
	/// </summary>
	private static MyYoutuberActionComparer myYoutuberActionComparer = new MyYoutuberActionComparer();

	/// <summary>
	/// Equality is plain enum equality and the hash is the underlying int, so each action hashes to
	/// its own small number.
	/// </summary>
	private class MyYoutuberActionComparer : EqualityComparer<YoutuberAction>
	{
		public override bool Equals(YoutuberAction x, YoutuberAction y)
		{
			return x == y;
		}

		public override int GetHashCode(YoutuberAction x)
		{
			return (int)x;
		}
	}
	/// <summary>
	/// Same scheme as the action comparer, used as the key comparer of motivation_levels.
	/// </summary>
	private static MyYoutuberMotivationComparer myYoutuberMotivationComparer = new MyYoutuberMotivationComparer();
	
	private class MyYoutuberMotivationComparer : EqualityComparer<YoutuberMotivationLevels>
	{
		public override bool Equals(YoutuberMotivationLevels x, YoutuberMotivationLevels y)
		{
			return x == y;
		}
		
		public override int GetHashCode(YoutuberMotivationLevels x)
		{
			return (int)x;
		}
	}

	/// <summary>
	/// Current activity of the character; it selects the rows read from the energy, hunger and
	/// social rate tables and the branch UpdateStatus runs each tick.
	/// </summary>
	public enum YoutuberAction
	{
		Editing,
		Recording,
		Thinking,
		Resting,
		Idle,
		Walking,
		Coursing,
		ChatingFriend,
		DoingJob,
		Repairing,
		Studying,
		Exam,
		Interaction,

		EventParty,
		WaitingForPC,
		VideoOutside,
		CreateMusic,
		CreateRecetaAuto,
		Angry,
		RespondingComments,
		Tweeting
	}

	/// <summary>
	/// Keys into motivation_levels; motivationAction adds the mapped amount and clamps the result.
	/// </summary>
	public enum YoutuberMotivationLevels
	{
		UltraBad,       // 0
		VeryBad,        // 1
		Bad,       			// 2
		Good,      			// 3
		VeryGood,			  // 4
		UltraGood     	// 5
	};

	//These values are: Wathching all day in bed still have a desire = 100,(-0.16)*60*24 = -230
	//Video creation from Thinking => Recording => Editing delete the desire in = 0 ( 24*(-0.24-0.24-0.16)=-224
	//Walking and Studying and spare some video energy
	private static Dictionary<YoutuberAction, float> _energy_speed = new Dictionary<YoutuberAction, float>(20, myYoutuberActionComparer){
		  {YoutuberAction.EventParty,       	-0.08f},
		  {YoutuberAction.Interaction,       	-0.08f},
		  {YoutuberAction.Exam,   				-16f},
		  {YoutuberAction.Studying,   			-8f},
		  {YoutuberAction.Editing,   			-24f},
		  {YoutuberAction.RespondingComments,   -16f},
		  {YoutuberAction.Tweeting,   			-4},
		  {YoutuberAction.Recording,   			-24f},
		  {YoutuberAction.Thinking,   			-24f},
		  {YoutuberAction.Resting,   			300f},
		  {YoutuberAction.Walking,   			-8f},
		  {YoutuberAction.Coursing,   			-16f},
		  {YoutuberAction.Idle,  				-8f},
		  {YoutuberAction.ChatingFriend,       	-8.2f},
		  {YoutuberAction.DoingJob,  			-0.08f},
		  {YoutuberAction.WaitingForPC,  		-0.08f},
		  {YoutuberAction.VideoOutside,   		-8f},
		  {YoutuberAction.CreateMusic,   		-16f},
		  {YoutuberAction.CreateRecetaAuto,     -16f},
		  {YoutuberAction.Angry,   				-24f},
	};


	#region Final daily hunger modifiers
	//100 - 1.75*13 - 0.5*4 - 1.5*7 - 0.667*32 = 100 - 22.75 - 2 - 10.5 - 21.3 = 100 - 56 = 44
	private static Dictionary<YoutuberAction, float> _hunger_speed = new Dictionary<YoutuberAction, float>(20, myYoutuberActionComparer){
		  {YoutuberAction.EventParty,       	-0.1f},
		  {YoutuberAction.Interaction,       	-0.1f},
		  {YoutuberAction.Exam,   				-10f},
		  {YoutuberAction.Studying,   			-10f},
		  {YoutuberAction.Editing,   			-10f},
		  {YoutuberAction.RespondingComments,   -7f},
		  {YoutuberAction.Tweeting,   			-3},
		  {YoutuberAction.Recording,            -15f},
		  {YoutuberAction.Thinking,             -11f},
		  {YoutuberAction.Resting,   	   		-12f},
		  {YoutuberAction.Walking,              -10f},		
		  {YoutuberAction.Coursing,             -10f},
		  {YoutuberAction.Idle,  				-8f},
		  {YoutuberAction.ChatingFriend,        -9.5f},
		  {YoutuberAction.DoingJob,  			-20f},
		  {YoutuberAction.WaitingForPC,  		-0.1f},
		  {YoutuberAction.VideoOutside,   		-2f},
		  {YoutuberAction.CreateMusic,   		-20f},
		  {YoutuberAction.CreateRecetaAuto,     -20f},
		  {YoutuberAction.Angry,   				-11f},
	};
	#endregion
	//100 - 0.75*13 - 0.5*4 - 7*4 - 5*32 = 100 - 116 = -16 => MALO
	private static Dictionary<YoutuberAction, float> _social_speed = new Dictionary<YoutuberAction, float>(20, myYoutuberActionComparer){
		  {YoutuberAction.EventParty,       	0f},
		  {YoutuberAction.Interaction,       	600f},
		  
		  {YoutuberAction.Exam,   				-42f},
		  {YoutuberAction.Studying,   			-42f},
		  {YoutuberAction.Editing,   			-84f},
		  {YoutuberAction.RespondingComments,   -84f},
		  {YoutuberAction.Tweeting,   			-42f},
		  {YoutuberAction.Recording,            -84f},
		  {YoutuberAction.Thinking,             -84f},
		  {YoutuberAction.Resting,   			-42f},
		  {YoutuberAction.Walking,              -42f},
		  {YoutuberAction.Coursing,             -84f},
		  {YoutuberAction.Idle,  				-42f},
		  {YoutuberAction.ChatingFriend,        450f},		//Aprox to get a relationship level each 4 min (aprox)
		  {YoutuberAction.DoingJob,  			150f},
		  {YoutuberAction.WaitingForPC,  		-0.7f},
		  {YoutuberAction.VideoOutside,   		-70f},
		  {YoutuberAction.CreateMusic,   		-42f},
		  {YoutuberAction.CreateRecetaAuto,     -42f},
		  {YoutuberAction.Angry,   				-84f},
	};

	/// <summary>
	/// Per-instance overrides that the GetXSpeed methods consult before the static tables; the
	/// capacity of 2 is only an initial size and grows on demand.
	/// </summary>
	private Dictionary<YoutuberAction, float> _modifiedEnegySpeed = new Dictionary<YoutuberAction, float>(2, myYoutuberActionComparer);
	private Dictionary<YoutuberAction, float> _modifiedHungerSpeed = new Dictionary<YoutuberAction, float>(2, myYoutuberActionComparer);
	private Dictionary<YoutuberAction, float> _modifiedSocialSpeed = new Dictionary<YoutuberAction, float>(2, myYoutuberActionComparer);

	public void SetPlayerStateManager(PlayerStateManager _myplayerStateManager)
	{
		myplayerStateManager = _myplayerStateManager;
	}

	/// <summary>
	/// Inserts or replaces the override for one action. Nothing in this class removes an override,
	/// so a changed rate lasts for the life of this instance.
	/// </summary>
	public void SetEnergySpeed(YoutuberAction action, float newSpeed)
	{
		if (_modifiedEnegySpeed.ContainsKey(action))
		{
			_modifiedEnegySpeed[action] = newSpeed;
		}
		else
		{
			_modifiedEnegySpeed.Add(action, newSpeed);
		}
	}

	/// <summary>
	/// Returns the override when there is one, else the static table value, in energy points per
	/// game day. An action found in neither dictionary makes the indexer throw
	/// KeyNotFoundException; Repairing has no row in any of the three tables.
	/// </summary>
	private float GetEnergySpeed(YoutuberAction action)
	{
		if (_modifiedEnegySpeed.ContainsKey(action))
		{
			return _modifiedEnegySpeed[action];
		}
		
		return _energy_speed[action];
	}


	public void SetHungerSpeed(YoutuberAction action, float newSpeed)
	{
		if (_modifiedHungerSpeed.ContainsKey(action))
		{
			_modifiedHungerSpeed[action] = newSpeed;
		}
		else
		{
			_modifiedHungerSpeed.Add(action, newSpeed);
		}
	}

	/// <summary>
	/// Same lookup order as GetEnergySpeed; read both by UpdateAttributes and by
	/// GetCurrentSpeedFood.
	/// </summary>
	private float GetHungerSpeed(YoutuberAction action)
	{
		if (_modifiedHungerSpeed.ContainsKey(action))
		{
			return _modifiedHungerSpeed[action];
		}
		
		return _hunger_speed[action];
	}

	public void SetSocialSpeed(YoutuberAction action, float newSpeed)
	{
		if (_modifiedSocialSpeed.ContainsKey(action))
		{
			_modifiedSocialSpeed[action] = newSpeed;
		}
		else
		{
			_modifiedSocialSpeed.Add(action, newSpeed);
		}
	}

	/// <summary>
	/// Same lookup order as GetEnergySpeed, for social-life points per game day.
	/// </summary>
	private float GetSocialSpeed(YoutuberAction action)
	{
		if (_modifiedSocialSpeed.ContainsKey(action))
		{
			return _modifiedSocialSpeed[action];
		}
		
		return _social_speed[action];
	}

	// Vals for motivation
	public static Dictionary<YoutuberMotivationLevels, float> motivation_levels = new Dictionary<YoutuberMotivationLevels, float>(6, myYoutuberMotivationComparer) {
		{ YoutuberMotivationLevels.UltraBad,   	-42f},
		{ YoutuberMotivationLevels.VeryBad,   	-28f},
		{ YoutuberMotivationLevels.Bad,   		-20f},
		{ YoutuberMotivationLevels.Good,    	20f},
		{ YoutuberMotivationLevels.VeryGood,   	40f},
		{ YoutuberMotivationLevels.UltraGood,   60f},
	};

	/// <summary>
	/// The base_* speeds are added to the table rate on every UpdateAttributes tick and reset to 0
	/// by each Init and when a party ends. offset_social_speed and offset_motivation_speed count
	/// only while a party runs, and SetOffsetAttributes fills them from equipped clothes.
	/// </summary>
	public float base_energy_speed = 0, base_hunger_speed = 0, base_social_speed = 0, base_motivation_speed = 0,
				offset_energy_speed = 0, offset_hunger_speed = 0, offset_social_speed = 0, offset_motivation_speed = 0;
	/// <summary>
	/// Last motivation rate worked out by UpdateAttributes from the other needs.
	/// GetCurrentSpeedMoti reads this cached value, so it reflects the previous tick.
	/// </summary>
	float moti_speed = 0;

	public Sprite spritePhoto;

	
#endregion
	

#region constants
	public const float expectation_video_points_per_level = 30;
	/// <summary>
	/// Divisor applied to every relation increase in IncreaseFriendLevelRelation.
	/// </summary>
	public const float expectation_video_views_per_level = 60;
	/// <summary>
	/// Relation gain per real second while chatting; UpdateStatus multiplies it by Time.deltaTime.
	/// </summary>
	public const float chat_relation_increase = 50;

	// PARTY CONSTANTS
	public const float party_relation_increase = 50;
	public const float party_chat_relation_increase = 150;
	private static float MaxPartyDuration = 3.0f; // 24 * 3 = 72 = 1h 12m de fiesta

	// EXPERIENCE PER LEVEL
	public const float experience_exponent = 3.4f;
	/// <summary>
	/// Together with experience_exponent and experience_multiplier this gives exp(level) =
	/// round(((level-1)*0.7)^3.4 * 1200). Level 2 needs 357 and level 3 about 3767.
	/// </summary>
	public const float experience_base = 1200;
	public const float experience_multiplier = 0.7f;
	/// <summary>
	/// Level where the curve stops. Past it, each further level costs the same experience as going
	/// from 99 to 100, roughly 7.4e7.
	/// </summary>
	public const int experience_level_constant = 100;
#endregion

#region attributes

	/// <summary>
	/// Creates empty data and avatar objects so the properties can be read before an Init overload
	/// runs; Init(Youtuber) replaces data with a loaded record.
	/// </summary>
	public YoutuberController() 
	{
		data = new Youtuber();
		avatar = new AvatarData();
	}


	// Avatar
	public AvatarData avatar;

	// Visitor
	public Friend_data currentFriendInteraction;
	public Npc_response_action currentNPCResponse;



	// MAIN YOUTUBER ATTRIBUTES

#region MainAttributes
	public int mainLevel;
	public int talentPoints;
	public Course futureCourse;
	public Friend_data[] currentFriendsParty;

	/// <summary>
	/// Thresholds below which the energy and hunger setters start the sleep and eating
	/// post-tutorials.
	/// </summary>
	private float minEnergyToTutorial = 20f;
	private float minHungerToTutorial = 20f;
#region properties
	/// <summary>
	/// Stored on the record and cast to int on read.
	/// </summary>
	public int voiceType
	{
		get 
		{
			return (int)data.Voice_type;
		}
		set
		{
			data.Voice_type = value;
		}
	}
	
	// CHANNEL CREATION SKILLS
	public float scripting
	{
		get
		{
			return data.Scripting;
		}
		set
		{
			// Each channel-creation skill is held in [1, 100]: a value of 0 or below is stored as
			// 1, and anything above 100 as 100.
			data.Scripting = Mathf.Clamp(value, 1f,100f);
		}
	}

	public float acting
	{
		get
		{
			return data.Acting;
		}
		set
		{
			data.Acting = Mathf.Clamp(value, 1f,100f);
		}
	}

	public float sound
	{
		get
		{
			return data.Sound;
		}
		set
		{
			data.Sound = Mathf.Clamp(value, 1f,100f);
		}
	}

	public float editing
	{
		get
		{
			return data.Editing;
		}
		set
		{
			data.Editing = Mathf.Clamp(value, 1f,100f);
		}
	}

	public float effects
	{
		get
		{
			return data.Effects;
		}
		set
		{
			data.Effects = Mathf.Clamp(value, 1f,100f);
		}
	}


	// CHANNEL BENEFIT ATTRIBUTES
	public float social_life 
	{
		get
		{
			return data.Social_life;
		}
		set
		{
			// Unlike the skill setters, this stores the value unclamped; socialLifeIncrease and
			// UpdateAttributes clamp it to [0, 100] themselves.
			data.Social_life = value;
		}
	}

	public float motivation 
	{ 	
		get
		{
			return data.Motivation;
		}
		set
		{
			// Also stored unclamped; motivationIncrease and UpdateAttributes clamp it afterwards.
			data.Motivation = value;
		}
	}

	public float energy 
	{ 	
		get
		{
			return data.Energy;
		}
		set
		{
			// The record is tested for null before clamping to [0, 100], and the tutorial check
			// below tests it again.
			if(data != null)
				data.Energy = Mathf.Clamp(value, 0f,100f);

			// Starts the sleep post-tutorial once energy drops below 20 while the save is in house
			// 0 and that tutorial is not finished. The checks stop at the first null, so the
			// setter also works before the game engine exists.
			if(Game.instance != null && Game.instance.GetEngine() != null && !Engine.Get().tutorial.IsPostTutorialfinished(TutorialManager.PostTutorial.Dormir) && data != null && data.Energy < minEnergyToTutorial && Game.instance.GetEngine().savegameData.House == 0)
			{
				Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Dormir);
			}
		} 
	}

	public float hunger 
	{ 	
		get
		{
			return data.Hunger;
		}
		set
		{
			data.Hunger = Mathf.Clamp(value, 0f,100f);
			// Same rule for hunger and the eating post-tutorial, but here data is not tested for
			// null.
			if(Game.instance != null && Game.instance.GetEngine() != null && !Engine.Get().tutorial.IsPostTutorialfinished(TutorialManager.PostTutorial.ComerInicio) && data.Hunger < minHungerToTutorial && Game.instance.GetEngine().savegameData.House == 0)
			{
				Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.ComerInicio);
			}
		} 
	}

	public float gaming
	{
		get
		{
			return data.Gaming;
		}
		set
		{
			// Channel levels are whole numbers on the record; the cast drops the fraction, so 2.9
			// is stored as 2.
			data.Gaming = (long)value;
		}
	}

	public float cooking
	{
		get
		{
			return data.Cooking;
		}
		set
		{
			data.Cooking = (long)value;
		}
	}

	public float life
	{
		get
		{
			return data.Life;
		}
		set
		{
			data.Life = (long)value;
		}
	}

	public float music
	{
		get
		{
			return data.Music;
		}
		set
		{
			data.Music = (long)value;
		}
	}

	public float fashion
	{
		get
		{
			return data.Fashion;
		}
		set
		{
			data.Fashion = (long)value;
		}
	}

	// Extra Effect for the players

	public YoutuberDAO.Perks perks
	{
		get
		{
			// The record keeps the perk as a number, which is converted through int to the enum.
			return (YoutuberDAO.Perks)(int)data.Perk;
		}
		set
		{
			data.Perk = (int)value;
		}
	}

	public string name
	{
		get
		{
			return data.Name;
		}
		set
		{
			data.Name = value;
		}
	}

	YoutuberAction _action = YoutuberAction.Idle;
	public YoutuberAction action
	{
		get
		{
			return _action;
		}
		set
		{
			// Whenever the action is assigned, even to the same value, last_action_change is
			// stamped with the current game day. The chat and comment-reply timers in UpdateStatus
			// measure from it. Without an engine the old stamp stays.
			if(Engine.Get() != null)
			{
				last_action_change = Engine.Get().current_day;
			}
			_action = value;
		}
	}
#endregion 

	// Return the base experience of certain channel
	public static long getYoutuberChannelLevel(Youtuber yt, ChannelDAO.ChannelType channel_type) {
		// Maps a channel type to the matching level field; types not listed fall through to 1.
		switch (channel_type) {
		case ChannelDAO.ChannelType.Gaming : return yt.Gaming;
		case ChannelDAO.ChannelType.Fashion : return yt.Fashion;
		case ChannelDAO.ChannelType.Cocina : return yt.Cooking;
		case ChannelDAO.ChannelType.Life : return yt.Life;
		case ChannelDAO.ChannelType.Music : return yt.Music;
		}
		return 1;
	}

	public long getChannelLevel(ChannelDAO.ChannelType channel_type){ return getYoutuberChannelLevel(data, channel_type); }

	/// <summary>
	/// Channel types not listed leave the record unchanged.
	/// </summary>
	public void setChannelLevel(ChannelDAO.ChannelType channel_type, long level) {
		switch (channel_type) {
		case ChannelDAO.ChannelType.Gaming : data.Gaming = level; break;
		case ChannelDAO.ChannelType.Fashion : data.Fashion = level; break;
		case ChannelDAO.ChannelType.Cocina : data.Cooking = level; break;
		case ChannelDAO.ChannelType.Life : data.Life = level; break;
		case ChannelDAO.ChannelType.Music : data.Music = level; break;
		}
	}

	// Return the base experience of certain channel
	public float getChannelExperience(ChannelDAO.ChannelType channel_type) {
		// Experience counterpart of getChannelLevel; types not listed yield 1.
		switch (channel_type) {
		case ChannelDAO.ChannelType.Gaming : return data.Gaming_exp;
		case ChannelDAO.ChannelType.Fashion : return data.Fashion_exp;
		case ChannelDAO.ChannelType.Cocina : return data.Cooking_exp;
		case ChannelDAO.ChannelType.Life : return data.Life_exp;
		case ChannelDAO.ChannelType.Music : return data.Music_exp;
		}
		return 1;
	}


	// Inc youtuber channel experience
	public static void incYoutuberChannelExperience(Youtuber yt, ChannelDAO.ChannelType channel_type, float exp) {


			// Control de materia creativa
		Collaborator_contract c = Engine.Get().collaborators.GetContract(yt.Id);
		// For a youtuber under a collaborator contract, the gain is trimmed so their main
		// experience cannot pass the main player's. Example: with the player at 1000, the
		// collaborator at 900 and exp 300, the gain becomes 100. At a gap of 0 or less nothing is
		// added.
		if(c != null)
		{
			exp = Mathf.Min(exp, (Engine.Get().youtuber.GetCurrentMainExp() - yt.Main_exp));
			if(exp <= 0)
			{
				return;
			}
		}
		

		switch (channel_type) {
			
		case ChannelDAO.ChannelType.Gaming : 
			
			yt.Gaming_exp += exp;
			

			break;
		case ChannelDAO.ChannelType.Fashion : 
			
			yt.Fashion_exp += exp;
			
			break;
		case ChannelDAO.ChannelType.Cocina : 
			
			yt.Cooking_exp += exp;
			
			break;
		case ChannelDAO.ChannelType.Life : 
			
			yt.Life_exp += exp;
			
			break;
		case ChannelDAO.ChannelType.Music : 
			
			yt.Music_exp += exp;
			
			break;
		} 

		// Control de materia creativa
		float aux = 0f;
		
		// Main experience is raised to the sum of the five channel experiences when it is below
		// that sum; this step never lowers it. Example: channels summing to 1500 with Main_exp
		// 1200 give Main_exp 1500.
		aux = yt.Cooking_exp + yt.Fashion_exp + yt.Gaming_exp + yt.Life_exp + yt.Music_exp;
		if (aux > 0 && yt.Main_exp < aux)
		{
			yt.Main_exp = aux;
		}
	}
#endregion
#endregion



	public void SetFutureFriendHistory(Friend_data _friend) {

		futureFriendHistory = _friend;

	}

	public Friend_data GetFutureFriendHistory(){

		return futureFriendHistory;
	}


	// Motivation 

	// GENERICAS
	public void motivationAction(YoutuberMotivationLevels act) {
		// Looks up the amount for the level and applies it through motivationIncrease. For
		// example, VeryGood adds 40, so 70 becomes 100 after clamping to [0, 100].
		motivationIncrease(motivation_levels[act]);
	}

	public void motivationIncrease(float inc) {
		motivation += inc;
		motivation = Mathf.Clamp(motivation, 0f,100f);
	}
	
	//CALL THIS ONE ON PLAYER SOCIALS
	public void socialLifeIncrease(float inc) {
		// Clamps after adding because the social_life setter does not clamp.
		social_life += inc;
		social_life = Mathf.Clamp(social_life,0f,100f);
	}


	// Social
	int futureVisitorIndex;
	public void SetFutureVisitorIndex(int _index){futureVisitorIndex = _index;}
	// Get index of the visitant
	public int GetFutureVisitorIndex() {return futureVisitorIndex;} 



	/// <summary>
	/// float.MaxValue works as a sentinel for an open-ended duration and is replaced by
	/// MaxPartyDuration (3 days). Both the remaining time, which UpdateStatus counts down, and the
	/// total returned by GetTotalPartyTime start at the given value.
	/// </summary>
	public void SetPartyRemainingTime(float _value){

		Debug.Log("el tiempo de la fiesta es: " + _value);

		if(_value >= float.MaxValue)
			_value = MaxPartyDuration;

		partyRemainingTime = _value;
		partyTime = _value;
	}

	public float GetRemainingPartyTime() {
	
		return partyRemainingTime;
	}

	public float GetTotalPartyTime(){
		return partyTime;
	}

	/// <summary>
	/// Same sentinel handling as SetPartyRemainingTime, including the cap of MaxPartyDuration. The
	/// remaining time is counted down by the DoingJob and VideoOutside branches of UpdateStatus.
	/// </summary>
	public void SetJobRemainingTime(float _value){

		Debug.Log("el tiempo de la fiesta es: " + _value);
		
		if(_value >= float.MaxValue)
			_value = MaxPartyDuration;
		
		jobTime = _value;
		jobRemainingTime = _value;
	}

	public float GetJobTime() {
		
		return jobTime;
	}	

	public float GetRemainingJobTime() {
		
		return jobRemainingTime;
	}
	
	public void SetFutureFriendChat(Friend_data _f) { futureFriendChat = _f; }
	public void SetFutureParty(DAO.Event _p) { futureParty = _p; }
	public DAO.Event GetFutureParty() { return futureParty; }
	public void SetFutureWork(Jobs_data w) { futureWork = w; }
	public Friend_data GetFriendChat() { return futureFriendChat; }
	/// <summary>
	/// Sets both the countdown and the full duration; the CreateMusic and CreateRecetaAuto branches
	/// of UpdateStatus decrease only the countdown.
	/// </summary>
	public void SetCreateCompositionRemainingTime(float days) { createCompositionRemainingTime = days; createCompositionTime = days;}
	public float GetCreateCompositionRemainingTime() { return createCompositionRemainingTime; }
	public void SetCreateMusicInfo(UIComposition.CreateMusicInfo musInfo) { createMusicInfo = musInfo; }
	public UIComposition.CreateMusicInfo GetCreateMusicInfo() { return createMusicInfo; }
	public float GetCreateMusicTime() { return createCompositionTime; }

	public int currentChannelIndex = -1;

	/// <summary>
	/// Length in game days of one comment-reply cycle; 0 means it is recomputed on the next
	/// RespondingComments tick.
	/// </summary>
	float responseEndTime = 0;
	public void SetFutureAction(YoutuberAction newAction) { nextAction = newAction; }
	public ChannelDAO.ChannelType futureVideoChannelType;
	public int futureGameIndex;
	System.Collections.Hashtable futureVideoParams;

	/// <summary>
	/// Counted down by UpdateStatus only while a party flag is set on Game.instance.
	/// </summary>
	public float partyRemainingTime = 0;
	float jobRemainingTime;
	float jobTime = 0;
	float partyTime = 0;

	float createCompositionRemainingTime;
	float createCompositionTime;
	UIComposition.CreateMusicInfo createMusicInfo;

	Friend_data futureFriendChat;
	DAO.Event futureParty;
	Jobs_data futureWork;

	#region data savedetails
	public Youtuber data;
	/// <summary>
	/// Writes the record, then the avatar under the record's Id, so data.Id must already be set.
	/// </summary>
	public void Save()
	{
		YoutuberDAO.SaveYoutuber(data);
		AvataDataDAO.SaveAvatar(avatar, (int)data.Id);
	}

	/// <summary>
	/// Game day of the last action assignment, stamped by the action setter.
	/// </summary>
	public float last_action_change;
	/// <summary>
	/// Action armed by SetFutureAction; it starts only when JumpState is called with the same
	/// value.
	/// </summary>
	public YoutuberAction nextAction;
	public string futureVideoName;

	#endregion

	/// <summary>
	/// Game day of the previous UpdateStatus call; 0 marks that no tick has happened yet.
	/// </summary>
	private float last_day;

	/// <summary>
	/// Starts the armed action if theAction matches nextAction, and does nothing otherwise. The
	/// pending slot is cleared to Idle before the action is set, so a second call with the same
	/// action is ignored. Recording and Thinking open their mini-game screens only for a video
	/// being made by hand (Automatic == 0).
	/// </summary>
	public void JumpState(YoutuberAction theAction, PlayerStateManager manager = null)
	{
		if (theAction == nextAction)
		{	
			nextAction = YoutuberAction.Idle;
			setAction(theAction);
			switch (theAction) {
			case YoutuberAction.Coursing : 
				Game.instance.GetEngine().missions.SetProgressByObjective("mis_go_school", 1);
				break;
			case YoutuberAction.Recording : 
				VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(GetID());
				if (vm != null && vm.data.Automatic == 0) {
					// When the card game closes, the clips are reset and the engine speed factor
					// goes back to 1.
					UIController.instance.ShowCardsGameScreen(vm, 
					                                          delegate() {
						vm.ResetClips();
						Engine.Get().SetSpeedFactor(1f);
					});
				} 
				break;
			case YoutuberAction.Editing : 
			case YoutuberAction.RespondingComments : 
			case YoutuberAction.Tweeting : 
				break;
			case YoutuberAction.Thinking : 
				VideoMaker v = Engine.Get().GetCurrentWorkingVideo(GetID());
				if (v != null && v.data.Automatic == 0) {
					UIController.instance.ShowCreativityScreen(v);
				}
				break;
			case YoutuberAction.Angry : 				
				break;
			}
		}
	}

	public int GetLevel() {
		return mainLevel;
	}
	
	/// <summary>
	/// Resets runtime state on the current record without touching its stats. UpdateMainLevel then
	/// rebuilds mainLevel and talentPoints from the stored experience, overwriting the 1 and 0
	/// written here.
	/// </summary>
	public void Init()
	{
		nextAction = YoutuberAction.Idle;
		action = YoutuberAction.Idle;
		mainLevel = 1;
		talentPoints = 0;
		base_energy_speed = 0; base_hunger_speed = 0; base_motivation_speed = 0; base_social_speed = 0;
		offset_energy_speed = 0; offset_hunger_speed = 0; offset_social_speed = 0; offset_motivation_speed = 0;
		voiceType = 1;
		UpdateMainLevel();
	}

	/// <summary>
	/// Binds a loaded record. It loads the avatar pieces by Id, copies the sex, resets runtime
	/// state and derives the level from the stored experience.
	/// </summary>
	public void Init(Youtuber _data)
	{
		data = _data;
		avatar.pieces = AvataDataDAO.GetAvatarPieces((int)data.Id);
		avatar.sex = (AvatarData.ESex)(int)data.Sex;

		foreach (Avatar_piece a in avatar.pieces) {
			// Pieces saved with cloth id 0 are given an id looked up from the piece and the sex,
			// and each is saved at once.
			if (a.Id_cloth == 0) {
				a.Id_cloth = CustomizerDAO.GetClothIDFromAvatarPieceOld(a, (int)avatar.sex);
				a.Save();
			}
		}

		nextAction = YoutuberAction.Idle;
		action = YoutuberAction.Idle;
		mainLevel = 1;
		talentPoints = 0;
		perks = (YoutuberDAO.Perks)(int)_data.Perk;
		base_energy_speed = 0; base_hunger_speed = 0; base_motivation_speed = 0; base_social_speed = 0;
		offset_energy_speed = 0; offset_hunger_speed = 0; offset_social_speed = 0; offset_motivation_speed = 0;
		UpdateMainLevel();

		// Slot 0 holds the main player, so the search starts at 1. Finding this Id in another slot
		// marks the character as a collaborator, which stops UpdateAttributes from changing its
		// social life.
		for (int i = 1; i < Game.instance.player.Length; ++i) {
			if (Game.instance.player[i] != null && Game.instance.player[i].youtuber.GetID() == GetID()) {
				isColaborador = true;
				break;
			}
		}
	}

	/// <summary>
	/// Sets up a new character: needs at 100, every skill and channel level at 1, and the given
	/// avatar.
	/// </summary>
	public void Init(string n, AvatarData av, YoutuberDAO.Perks pe)
	{
		name = n;
		// Written through the properties, so the energy and hunger setters run their tutorial
		// checks; at 100 neither value is below the threshold of 20.
		social_life = 100; 
		motivation = 100;
		hunger = 100;
		energy = 100;

		perks = pe;
		scripting = 1;
		acting = 1;
		sound = 1;
		editing = 1;
		effects = 1;

		gaming = 1;
		cooking = 1;
		life = 1;
		music = 1;
		fashion = 1;

		base_energy_speed = 0; base_hunger_speed = 0; base_motivation_speed = 0; base_social_speed = 0;
		offset_energy_speed = 0; offset_hunger_speed = 0; offset_social_speed = 0; offset_motivation_speed = 0;
		nextAction = YoutuberAction.Idle;
		action = YoutuberAction.Idle;
		currentChannelIndex = 0;
		avatar = av;
		avatar.sex = av.sex;

		foreach (Avatar_piece a in avatar.pieces) {
			if (a.Id_cloth == 0) {
				a.Id_cloth = CustomizerDAO.GetClothIDFromAvatarPieceOld(a, (int)avatar.sex);
				a.Save();
			}
		}

		// The sex is copied onto the record because Init(Youtuber) reads it back from there.
		data.Sex = (int)av.sex;
			
		mainLevel = 1;
		talentPoints = 0;
		voiceType = 1;
		UpdateMainLevel();
	}


	/// <summary>
	/// Refills only hunger and energy; social life and motivation keep their values.
	/// </summary>
	public void SetMaxStats()
	{
		hunger = 100f;
		energy = 100f;
	}

	// level base exeprience
	public static int getLevel(float exp) {
		
		// calculamos el base para que level=100 -> exp=MAX_INT
		long base100 = getExperienciePerLevel(experience_level_constant);
		
		// calculamos la experiencia sobrante
		long leftexperience = 0;
		// Experience above the level-100 amount is split off and counted separately, so the power
		// formula never sees more than the level-100 amount.
		if (exp > base100) {
			leftexperience = (long) exp - base100;
			exp = base100;
		}
		
		// Inverse of getExperienciePerLevel: level = floor((exp/1200)^(1/3.4)/0.7) + 1. Example:
		// exp 1000 gives 0.833^0.294 ≈ 0.948, then /0.7 ≈ 1.35, floor 1, so level 2. Exp 0 gives
		// level 1.
		float levelf = 
			Mathf.Pow(exp / experience_base, 1.0f/experience_exponent) / experience_multiplier;
		int level = (int) Mathf.Floor(levelf)+1;
		
		//sumamos la experiencia sobrante como si todos los niveles restantes estubieran al 50%
		if (leftexperience > 0) {
			long expAnterior = getExperienciePerLevel(experience_level_constant-1);
			long expActual = getExperienciePerLevel(experience_level_constant);
			// The leftover adds one level for each full 99-to-100 step it contains, rounded to the
			// nearest whole level.
			level += (int) Mathf.Round(leftexperience / (float) (expActual - expAnterior));
		}
		
		// Results below 1 are raised to level 1.
		if (level < 1) return 1;
		return level;
	}
	
	// level eperience
	public static long getExperienciePerLevel(long lev) {
		
		// calculamos la experiencia sobrante
		long leftlevel = lev-experience_level_constant;
		// Levels past 100 are computed as the level-100 amount plus a flat step per extra level.
		if (lev > experience_level_constant) lev = experience_level_constant;
		
		// Example: level 1 gives 0, which is raised to 1 below; level 2 gives round(0.7^3.4 ×
		// 1200) = 357; level 3 gives about 3767.
		long exp = (long) Mathf.Round(Mathf.Pow((lev-1)*experience_multiplier, experience_exponent)*experience_base);
		
		//sumamos la experiencia sobrante como si todos los niveles restantes estubieran al 50%
		if (leftlevel > 0) {
			long expAnterior = getExperienciePerLevel(experience_level_constant-1);
			long expActual = getExperienciePerLevel(experience_level_constant);
			// The recursive calls use levels 99 and 100, which never exceed the limit, so the
			// recursion goes only one level deep.
			exp += leftlevel * (expActual - expAnterior);
		}
		
		if (exp < 1) return 1;
		return exp;
	}
	
	// level eperience
	public static long getExperecienceLevelPercent(long lev, long percent) {
		
		// Returns percent of the cost of moving from lev to lev+1, in integer arithmetic. Example:
		// lev 1 and percent 50 give (357 − 1) × 50 / 100 = 178.
		long expAnterior = getExperienciePerLevel(lev);
		long expActual = getExperienciePerLevel(lev + 1);
		
		return (expActual - expAnterior) * percent / 100;
	}



	/// <summary>
	/// Adds non-negative experience to the record and refreshes the level and HUD. A contracted
	/// collaborator already at or above the main player's level gets nothing and no refresh; so
	/// does any character once the MaxHome progress element is reached. A negative inc is not
	/// added, but the level and HUD are still refreshed.
	/// </summary>
	public void AddMainExp(float inc)
	{
		Collaborator_contract c = Engine.Get().collaborators.GetContract(GetID());
		if(c != null)
		{
			if (Engine.Get().youtuber.mainLevel <= mainLevel)
			{
				return;
			}
		}

		if (Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.MaxHome))
		{
			return;
		}

		if(inc >= 0)
		{
			data.Main_exp += inc;
		}

		
		if(c != null)
		{
			// After the gain, a collaborator's experience is capped at the main player's current
			// main experience.
			data.Main_exp = Mathf.Min(data.Main_exp, Engine.Get().youtuber.GetCurrentMainExp());
		}

		UpdateMainLevel();
		// The XP bar and its animation are updated on every call that gets this far, whichever
		// character gained.
		UIController.instance.uiGame.userInfo.UpdateXP(false);
		UIController.instance.uiGame.userInfo.animEffectEXP.GetComponent<Animator>().SetTrigger("Good");
		Engine.Get().narrativa.OnChangeExperienceEvent();
	}

	public void AddPersonalityPoint(long inc)
	{
		Engine.Get().AddPersonalityPoint(inc);
	}

	
	//Called when player whatch the video
	public void AddVideoSkills(VideoMaker video) 
	{
		// Control editor creativo
		Collaborator_contract c = Engine.Get().collaborators.GetContract(GetID());
		// Contracted collaborators stop gaining skills once they reach the main player's level;
		// the same check guards the instrument and cooking helpers below.
		if(c != null)
		{
			if (Engine.Get().youtuber.mainLevel <= mainLevel)
			{
				return;
			}
		}

		// Multiplier for an active contract. A bonus of 25 from GetPercentageSkillChange gives
		// (100 + 25) / 100 = 1.25; without an active contract it stays 1.
		float percent = 1f;
		if (c != null && c.Active == 1)
		{
			percent = Engine.Get().collaborators.GetPercentageSkillChange(GetID());
			percent = (100f + percent) / 100f;
		}
		scripting += video.getSkillIncrementScripting()*percent;
		acting += video.getSkillIncrementActing()*percent;
		editing += video.getSkillIncrementEditing()*percent;
		sound += video.getSkillIncrementSound()*percent;
		effects += video.getSkillIncrementEffects()*percent;
		
		// These clamps go through the setters, which clamp again to [1, 100], so the stored values
		// never drop below 1.
		scripting = Mathf.Clamp(scripting, 0f, 100f);
		acting = Mathf.Clamp(acting, 0f, 100f);
		editing = Mathf.Clamp(editing, 0f, 100f);
		sound = Mathf.Clamp(sound, 0f, 100f);
		effects = Mathf.Clamp(effects, 0f, 100f);


		// Instrument and cooking skills grow only for non-vlog videos of the matching subclass,
		// and only when the channel type is Music or Cocina.
		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && video.videoType != VideoMaker.VideoType.Vlog && video is VideoMakerMusic) {
			addVideoInstrumentSkills(video as VideoMakerMusic);
		}

		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && video.videoType != VideoMaker.VideoType.Vlog && video is VideoMakerCocina) {
			addVideoCocinaSkills(video as VideoMakerCocina);
		}

		// The lowest of the five skills is reported to the life objective, so raising only four
		// skills leaves the reported value unchanged.
		float myCapacity = Mathf.Min(sound, Mathf.Min(acting, Mathf.Min(editing, Mathf.Min(scripting, effects))));
		Game.instance.GetEngine().lifeObjectives.CheckObjective("_mission_personality_genius", myCapacity);
	}

	private void addVideoInstrumentSkills (VideoMakerMusic videomaker) {

		Collaborator_contract c = Engine.Get().collaborators.GetContract(GetID());
		if(c != null)
		{
			if (Engine.Get().youtuber.mainLevel <= mainLevel)
			{
				return;
			}
		}

		float skillInc = videomaker.getSkillIncrementInstrument();
		// The skill row for the instrument's family is read for the main player's Id, not for this
		// instance's Id.
		Youtuber_skill skill = YoutuberSkillDAO.getYoutuberSkill(Engine.Get().youtuber.GetID(), (int)videomaker.instrument.Instrument_family);
		float instrumentPerk = 0;
		// Family 0 appears in both the rhythmic and the melodic list, so it receives both talent
		// bonuses. The other listed families receive one bonus, and families not listed receive
		// none.
		List<int> familiasRitmicas = new List<int>();
		familiasRitmicas.Add(0);
		familiasRitmicas.Add(2);
		familiasRitmicas.Add(3);
		familiasRitmicas.Add(5);
		if (familiasRitmicas.Contains((int)videomaker.instrument.Instrument_family)) {
			instrumentPerk += Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Ritmico);
		}
		List<int> familiasMelodicas = new List<int>();
		familiasMelodicas.Add(0);
		familiasMelodicas.Add(1);
		familiasMelodicas.Add(4);
		familiasMelodicas.Add(6);
		familiasMelodicas.Add(7);
		if (familiasMelodicas.Contains((int)videomaker.instrument.Instrument_family)) {
			instrumentPerk += Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Melodico);
		}

		// The ceiling is the smaller of the skill's own cap and the house cap. With a house cap of
		// 0, the current amount (at least 1) takes the house cap's place.
		float rating = YoutuberSkillDAO.getSkillHouseCap();
		if (rating == 0) {
			rating = Mathf.Max(1, skill.Skill_amount);
		}
		float maxv = skill.Skill_cap;
		if (rating < maxv) {
			maxv = rating;
		}

		// The talent bonus is a percentage: a bonus of 20 turns an increment of 2 into 2 × 1.2 =
		// 2.4. The amount is then clamped to [1, ceiling] and saved.
		skillInc *= (1 + (instrumentPerk/100));
		
		skill.Skill_amount += skillInc;
		skill.Skill_amount = Mathf.Clamp(skill.Skill_amount, 1f, maxv);
		
		skill.Save();

		// In house 5, for the main player only, the achievement unlocks when every stored skill
		// has reached the ceiling worked out for this instrument.
		if (Engine.Get().current_house == 5 && GetID() == Engine.Get().youtuber.GetID()) { 
			bool instrumentExpert = true;
			Youtuber_skills s = YoutuberSkillDAO.getAllYoutuberSkills(Engine.Get().youtuber.GetID());
			for (int i = 0; i < s.Count; ++i) {
				if (s[i].Skill_amount < maxv) {
					instrumentExpert = false;
					break;
				}
			}
			if (instrumentExpert) {
				Logros.Unlock(Logros.LogroID.ACH_EXPERT_MUSICIAN);
			}
		}
	}

	/// <summary>
	/// Same ceiling rule as the instrument helper, worked out for each utensil skill used in the
	/// video; each skill is raised, clamped and saved on its own.
	/// </summary>
	private void addVideoCocinaSkills (VideoMakerCocina videomaker) {

		Collaborator_contract c = Engine.Get().collaborators.GetContract(GetID());
		if(c != null)
		{
			if (Engine.Get().youtuber.mainLevel <= mainLevel)
			{
				return;
			}
		}
	
		float houseCap = YoutuberSkillDAO.getSkillHouseCap();
		float rating = 1;
		float maxv = 1;

		List<Cocina_utensilio_skill> listaUstensiliosSkills = videomaker.getUtensilioSkillsFromVideo();

		for (int i = 0; i < listaUstensiliosSkills.Count; i++) {
			Youtuber_skill skill = YoutuberSkillDAO.getYoutuberSkill(Engine.Get().youtuber.GetID(), (int)listaUstensiliosSkills[i].Id_skill);
			rating = houseCap;
			if (rating == 0) {
				rating = Mathf.Max(1, skill.Skill_amount);
			}
			maxv = skill.Skill_cap;
			if (rating < maxv) {
				maxv = rating;
			}

			float skillInc = videomaker.getUtensilioSkillIncrementFromVideo(listaUstensiliosSkills[i]);
			skill.Skill_amount += skillInc;
			skill.Skill_amount = Mathf.Clamp(skill.Skill_amount, 1f, maxv);
			skill.Save();
		}
	}
	
	/// <summary>
	/// Skill growth for a bare record with no controller; the level guard reads Main_level from the
	/// record.
	/// </summary>
	public static void AddVideoSkillsIA(Youtuber youtuber)
	{
		Collaborator_contract c = Engine.Get().collaborators.GetContract(youtuber.Id);
		if(c != null)
		{
			if (Engine.Get().youtuber.mainLevel <= youtuber.Main_level)
			{
				return;
			}
		}			

		// Each skill gets its own draw from MathFuncs.NormalizedRandom, scaled by 1.6.
		youtuber.Scripting += MathFuncs.NormalizedRandom(0.2f,0.8f,4) * 1.6f;
		youtuber.Acting += MathFuncs.NormalizedRandom(0.2f,0.8f,4) * 1.6f;
		youtuber.Editing += MathFuncs.NormalizedRandom(0.2f,0.8f,4) * 1.6f;
		youtuber.Sound += MathFuncs.NormalizedRandom(0.2f,0.8f,4) * 1.6f;
		youtuber.Effects += MathFuncs.NormalizedRandom(0.2f,0.8f,4) * 1.6f;
		
		// Written straight to the record, so no setter applies the floor of 1 that the controller
		// properties use.
		youtuber.Scripting = Mathf.Clamp(youtuber.Scripting, 0f, 100f);
		youtuber.Acting = Mathf.Clamp(youtuber.Acting, 0f, 100f);
		youtuber.Editing = Mathf.Clamp(youtuber.Editing, 0f, 100f);
		youtuber.Sound = Mathf.Clamp(youtuber.Sound, 0f, 100f);
		youtuber.Effects = Mathf.Clamp(youtuber.Effects, 0f, 100f);
	}	

	//Called when some stat is increased and we need to check if the main level goes up
	public void AddVideoExp(VideoMaker video) 
	{
		// Control editor creativo
		Collaborator_contract c = Engine.Get().collaborators.GetContract(GetID());
		if(c != null)
		{
			if (Engine.Get().youtuber.mainLevel <= mainLevel)
			{
				return;
			}
		}

		if (Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.MaxHome))
		{
			return;
		}


		// Views are the only source of experience here, so a video with 0 views grants nothing and
		// leaves motivation unchanged.
		if (video.data.Views > 0) 
		{
			long videExp = video.data.Views;

			#region channel_experience
			// Only a gaming video adds its views to a channel's experience; other channel types
			// gain only main experience in this method.
			if (video.channelType == ChannelDAO.ChannelType.Gaming) {
				data.Gaming_exp += videExp;
			}
			#endregion
			

			// AddMainExp repeats the collaborator and MaxHome checks and triggers the level
			// update.
			AddMainExp(videExp);


			float like_ratio = 0f;
			// Example: 70 likes and 30 dislikes give 0.7, which is above 0.65, so motivation rises
			// by 40. A video with no votes counts as 0 and lowers motivation by 20.
			if (video.data.Likes+video.data.Dislikes > 0)
				like_ratio = (float)video.data.Likes / (float)(video.data.Likes + video.data.Dislikes);

			checkMotivationVideoPublished(like_ratio);

					

		}
	}

	/// <summary>
	/// Recomputes the record's levels, copies the level and talent points into the fields, and runs
	/// level-up side effects only for the main player.
	/// </summary>
	public void UpdateMainLevel() {
		
		bool mainLevelUpdated = false;

		mainLevelUpdated = UpdateYoutuberMainLevel(data);

		mainLevel = (int)data.Main_level;
		talentPoints = (int)data.Talent_points;
		if (mainLevelUpdated && GetID() == Engine.Get().youtuber.GetID()) {
			Engine.Get().talentController.OnLevelUp();
			if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina) {
				IngredienteDAO.checkNewActiveStoreIngredients();
			}
			// Unread cards are set to the number of cards that unlock exactly at the new level,
			// replacing any earlier count.
			CardsDAO.cards_unread = CardsDAO.GetNumCardsOnLevel(mainLevel) - CardsDAO.GetNumCardsOnLevel(mainLevel - 1);
		}
	}

	/// <summary>
	/// Writes max_level straight into the skills, the experience and every level field. Skills go
	/// through the setters and so stay within [1, 100]. Only the current channel type's experience
	/// is set, to the amount for max_level.
	/// </summary>
	public void ForceMaxLevel(int max_level) {

		long max_experience = getExperienciePerLevel(max_level);

		// Max Skills
		scripting = max_level;
		acting = max_level;
		editing = max_level;
		sound = max_level;
		effects = max_level;

		// Max Experience
		data.Main_exp = max_experience;
		switch (Engine.GetChannelType()) {
		case ChannelDAO.ChannelType.Gaming : data.Gaming_exp = max_experience; break;
		case ChannelDAO.ChannelType.Fashion : data.Fashion_exp = max_experience; break;
		case ChannelDAO.ChannelType.Cocina : data.Cooking_exp = max_experience; break;
		case ChannelDAO.ChannelType.Life : data.Life_exp = max_experience; break;
		case ChannelDAO.ChannelType.Music : data.Music_exp = max_experience; break;
		}

		// Update level and exe
		data.Main_level = max_level;
		data.Gaming = max_level;
		data.Cooking = max_level;
		data.Music = max_level;
		data.Fashion = max_level;
		data.Life = max_level;
		mainLevel = max_level;
	}

	/// <summary>
	/// Succeeds only while both the field and the record still hold points; both are decremented
	/// together and saved at once.
	/// </summary>
	public bool spendTalent() {
		if (talentPoints > 0 && data.Talent_points > 0) {
			talentPoints--;
			data.Talent_points--;
			Save();
			UIController.instance.uiGame.UpdateBoxOptionsAlerts();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// devuelve si ha subido de nivel
	/// </summary>
	public static bool UpdateYoutuberMainLevel(Youtuber yt)
	{

		// The level is derived afresh from Main_exp on every call.
		int newLevel = getLevel(GetMainExp(yt));

		// caso de usuario controlado por el player donde main_level puede haber llegado a 100 
		// sin que se actualice main_level
		bool mainLevelUpdated = false;

		// The level-up loop runs only for records with Player_controlled 0, and only when the new
		// level is above both the stored level and 1. Every record still has its levels rewritten
		// below.
		if (yt.Player_controlled == 0 && newLevel > yt.Main_level && newLevel > 1) {

			for (long level = yt.Main_level+1; level <= newLevel; ++level) {
				
				// Odd levels grant a point while the channel's talent ranks are not all covered.
				// Example: going from level 2 to 5, the loop visits 3, 4 and 5, so up to two
				// points are granted.
				if (level % 2 != 0 && canGetMoreTalentPoints(newLevel)) {
					yt.Talent_points++;

					// Only one talent notification is queued at a time, however many points a jump
					// grants.
					if (UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.TALENT_POINT) == false) {
						UINotification.Data n = new UINotification.Data(UINotification.EType.TALENT_POINT);

						n.title = LocaleManager.getLiteral("_notification_progress_talent_title");
						n.des = LocaleManager.getLiteral("_notification_progress_talent_desc", "channel", ChannelDAO.GetChannelTypeName((ChannelDAO.ChannelType)(int)ChannelDAO.getChannel().Type));
						n.color = UINotification.eventcolor.yellow;
						n.resting = 0;
						n.waitTime = 0;
						n.on_top = true;
						n.type = UINotification.EType.TALENT_POINT;
						n.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)n.type];
						n.callback = delegate(UINotificationBox box) 
						{ 
							if (!UIController.instance.uiGame.canShowHudOptions())
							{
								return;
							}

							UIController.instance.uiGame.UpdateBoxOptionsAlerts();
							UIController.instance.uiGame.fromMenuHud = false;
							UIController.instance.ShowScreen(UIController.EPopup.Talents, () => {UIController.instance.uiGame.HideBoxOptions(0);});
						};
						UIController.instance.uiNotificationsManager.EnqueueNotification(n);
					}
				}
				// Progress rewards are shown for each level passed, not only the last one.
				Game.instance.GetEngine().progress.ShowProgress((int)level);
				
			}
			UIController.instance.ShowLevelNotification();

			// The character in the scene, if there is one, plays its level-up effect.
			PlayerStateManager p = Game.instance.GetPlayerInSceneWithId((int)yt.Id);
			if (p != null) 
				p.TriggerLevel();

			mainLevelUpdated = true;
		}

		// The channel levels are rebuilt from their experience on the same curve, whether or not
		// the main level changed.
		yt.Main_level = newLevel;
		yt.Gaming = getLevel(yt.Gaming_exp);
		yt.Cooking = getLevel(yt.Cooking_exp);
		yt.Music = getLevel(yt.Music_exp);
		yt.Fashion = getLevel(yt.Fashion_exp);
		yt.Life = getLevel(yt.Life_exp);

		return mainLevelUpdated;
	}

	/// <summary>
	/// Adds up the ranks open in the channel's talent tree (Num_ranks minus Rank_initial for each
	/// talent) and the ranks owned in this savegame. A point may be granted while owned ranks plus
	/// the main player's unspent points stay below the open total. Example: 10 open, 6 owned and 3
	/// unspent give 9 &lt; 10, so the result is true.
	/// </summary>
	public static bool canGetMoreTalentPoints(int mainLevel) {
		List<Talent_tree> l = TalentTreeController.getChannelTalents();
		int n = 0;
		int n2 = 0;
		
		foreach (Talent_tree t in l) {
			n += (int)t.Num_ranks;
			n -= (int)t.Rank_initial;
			
			Talent_tree_owneds tto = new Talent_tree_owneds();

			// Owned ranks are filtered by talent Id and the current savegame; only the first match
			// is counted.
			tto.FillData(delegate(Talent_tree_owned o) {return o.Id_talent == t.Id && o.Id_savegame == Engine.GetSavegame();});
			
			if (tto.Count > 0) {
				n2 += (int)tto[0].Rank;
			}
		}

		if (n2 + Engine.Get().youtuber.talentPoints < n) {
			return true;
		}

		return false;

	}

	/// <summary>
	/// Sets only Main_level, with no talent points, notifications or channel levels.
	/// </summary>
	public static void UpdateLevel(Youtuber yt)
	{
		yt.Main_level = getLevel(GetMainExp(yt)); 
	}
	
	public float GetCurrentMainExp() {
		return GetMainExp(data);
	}

	public static float GetMainExp(Youtuber yt) {
		return yt.Main_exp;
	}


	#region INTERACTION FUNCTIONS
	public void Eat(float inc)
	{
		hunger += inc;
		hunger = Mathf.Clamp(hunger, 0f, 100f);
	}
	
	/// <summary>
	/// Goes through the energy setter, so a low result can start the sleep post-tutorial.
	/// </summary>
	public void Sleep(float inc)
	{
		energy += inc;
		energy = Mathf.Clamp(energy, 0f, 100f);
	}
	
	#endregion

	/// <summary>
	/// Cached event description for the main player's pending party, reloaded only when that
	/// party's event Id changes.
	/// </summary>
	Event_data currEventData;
	




	/// <summary>
	/// Applies one tick of need changes over delta game days. Each rate is the table or override
	/// value times its factors, plus the base speed; party offsets are added only while a party
	/// runs.
	/// </summary>
	private void UpdateAttributes(float delta)
	{
		float actionFactor = 1f;
		
		// Events
		if (Game.instance.GetEngine().youtuber.GetFutureParty() != null && (currEventData == null || currEventData.Id != Game.instance.GetEngine().youtuber.GetFutureParty().Id_event)) 
		{
			// Reads the main youtuber's pending party, not this instance's.
			currEventData = EventDAO.GetEventData((int)Game.instance.GetEngine().youtuber.GetFutureParty().Id_event);
		}
		
		// Projects
		if (action == YoutuberAction.Thinking || action==YoutuberAction.Recording || action==YoutuberAction.Editing) 
		{
			// Thinking, recording and editing add the VideoEnergy perk to the energy factor.
			actionFactor += Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.VideoEnergy);
		}

		float motivationFactor = 1;

		// Outside a house party, the NoPartyMood perk is added to the motivation factor when there
		// is no event or its type is not 0, 6 or 8.
		if (!Game.instance.isParty)
		{
			if (currEventData == null || (currEventData.Type != 0 && currEventData.Type != 6 && currEventData.Type != 8))//Estado de animo malo si no estoy de fiesta || charla || entrevista
			{
				motivationFactor +=  Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.NoPartyMood);
			}
		}
		
		float hungerFactor = 1;

		// A house party, or an event of type 0, 6 or 8, adds the PartyReward perk to the action,
		// hunger and motivation factors.
		if (Game.instance.isParty || (currEventData != null && (currEventData.Type == 0 || currEventData.Type == 6 || currEventData.Type == 8)))//fiesta || charla || entrevista
		{
			actionFactor += Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.PartyReward);	
			hungerFactor += Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.PartyReward);	
			motivationFactor += Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.PartyReward);
		}
		
		float energyFacto = 1f;
		if (DayToNight.isNight())
		{
			// At night, energy losses and gains are both 1.6 times larger. Example: Resting at 300
			// per day over 0.01 day adds 3 by day and 4.8 at night.
			energyFacto = 1.6f;
		}
		
		// Example by day without perks: Thinking at −24 per day over 0.05 day costs 1.2 energy.
		float new_energy = ( GetEnergySpeed(action)*energyFacto*actionFactor + base_energy_speed ) * delta;
		float new_hunger = ( GetHungerSpeed(action)*hungerFactor + base_hunger_speed) * delta;
		
		// Clothing offsets count only during a house or outside party.
		float partyFactor = Game.instance.isParty || Game.instance.isPartyOutside ? offset_social_speed : 0;

		// While the Social post-tutorial is the active one, social change runs at double rate.
		float tutorialFactor =  (Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.actualPostTutorialKey == TutorialManager.PostTutorial.Social) ? 2f : 1;

		// The social rate is scaled by hungerFactor, so the party reward perk applies to it as
		// well.
		float new_social = ( GetSocialSpeed(action)*hungerFactor + base_social_speed + partyFactor) * delta * tutorialFactor;

		// Maps the mean of energy, hunger and social life so that 75 is neutral: all at 100 gives
		// +33.3 per day, all at 75 gives 0, and all at 0 gives −100.
		moti_speed = ((energy + hunger + social_life)/3 - 75)/75 * 100;

		float new_motivation = ( moti_speed*motivationFactor + base_motivation_speed 
		                        + (Game.instance.isParty || Game.instance.isPartyOutside ? offset_motivation_speed : 0)) * delta;


		// fix the needs DecreaseToLowSocialNeeds bug #25 1) player isn't dumping the hunger below 20%
		// 2) player isn't losing social life below or around 20%
		if (Engine.Get().tutorial.istutorialActive)
		{
			// While any tutorial is active, energy, hunger and social life can only rise;
			// motivation is not held back.
			new_energy = Mathf.Max(0, new_energy);
			new_hunger = Mathf.Max(0, new_hunger);
			new_social = Mathf.Max(0, new_social);
		}

		// Energy, hunger and motivation change only while a house is loaded. Social life changes
		// anywhere, but never for a collaborator.
		if (Loader.IsInHouse()) {
			energy += new_energy;
			hunger += new_hunger;
			motivation += new_motivation;
		}
		if (!isColaborador) {
			social_life += new_social;
		}
		
		energy = Mathf.Clamp(energy,0f, 100f);
		hunger = Mathf.Clamp(hunger,0f, 100f);
		social_life = Mathf.Clamp(social_life, 0f, 100f);
		motivation = Mathf.Clamp(motivation, 0f, 100f);

		// The low-needs warning watches the main player in slot 0, whichever character is ticking,
		// and only one warning is queued at a time.
		if (Game.instance.player[0].youtuber.energy < DAOExcel.Game_balance.low_energy.Value || Game.instance.player[0].youtuber.hunger < DAOExcel.Game_balance.low_hunger.Value) {
			if (!UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.LOW_NEEDS)) {
				UINotification.Data n = new UINotification.Data(UINotification.EType.LOW_NEEDS);

				n.title = LocaleManager.getLiteral("_notification_needs_title");
				n.des = LocaleManager.getLiteral("_notification_needs_desc");
				n.resting = 0;
				n.waitTime = 0;
				n.on_top = true;
				n.type = UINotification.EType.LOW_NEEDS;
				n.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)n.type];
				n.color = UINotification.eventcolor.red;
				n.callback = delegate(UINotificationBox ubox) { ubox.HideNotification(2f); };
				// On each update the box hides itself once both needs are above the thresholds;
				// 100 is used when a threshold row is missing.
				n.UpdateCallback = delegate(UINotificationBox ubox) {
					long maxEnergy = 100;
					long maxHunger = 100;
					if (DAOExcel.Game_balance.low_energy != null) {
						maxEnergy = DAOExcel.Game_balance.low_energy.Value;
					}
					if (DAOExcel.Game_balance.low_hunger != null) {
						maxHunger = DAOExcel.Game_balance.low_hunger.Value;
					}
					if (Game.instance.player[0] != null && Game.instance.player[0].youtuber != null && Game.instance.player[0].youtuber.energy > maxEnergy && Game.instance.player[0].youtuber.hunger > maxHunger && ubox != null) {
						ubox.HideNotification(2f);
					}
				};
				UIController.instance.uiNotificationsManager.EnqueueNotification(n);
			}
		}
	}

	/// <summary>
	/// While the main player is eating from the freezer or outside, the eating state's
	/// hungerPerSecond is returned. Otherwise it returns the table rate plus the base speed,
	/// without the factors UpdateAttributes applies.
	/// </summary>
	public float GetCurrentSpeedFood() {
		if (Game.instance.player[0].youtuber == this && Game.instance.player[0].currentStateEnum == EPlayerStates.PS_UseFreezer 
			&& (Game.instance.player[0].currentState as PlayerUseFreezerState).isEating) {
			return (Game.instance.player[0].currentState as PlayerUseFreezerState).hungerPerSecond;
		}
		if (Game.instance.player[0].youtuber == this & Game.instance.player[0].currentStateEnum == EPlayerStates.PS_ExitHouse 
			&& (Game.instance.player[0].currentState as PlayerExitHouseState).eating) {
			return (Game.instance.player[0].currentState as PlayerExitHouseState).hungerPerSecond;
		}

		return GetHungerSpeed(action) + base_hunger_speed;
	}

	/// <summary>
	/// Table rate plus base speed; the night factor and perk factors of UpdateAttributes are not
	/// applied.
	/// </summary>
	public float GetCurrentSpeedEnergy() {
		float actionFactor = 1f;
		float myspeed = GetEnergySpeed(action);
		return ( myspeed*actionFactor + base_energy_speed );
	}

	/// <summary>
	/// Table rate plus base speed, plus the clothing offset during a party; the tutorial and perk
	/// factors are not applied.
	/// </summary>
	public float GetCurrentSpeedSocial() {
		return ( GetSocialSpeed(action) + base_social_speed + (Game.instance.isParty || Game.instance.isPartyOutside ? offset_social_speed : 0) );
	}

	/// <summary>
	/// Uses the moti_speed cached at the last UpdateAttributes tick.
	/// </summary>
	public float GetCurrentSpeedMoti() {
		return ( moti_speed + base_motivation_speed + (Game.instance.isParty || Game.instance.isPartyOutside ? offset_motivation_speed : 0) );
	}
#region STATE_FUNCTIONS
	/// <summary>
	/// Per-tick driver. Needs move by the game days since the previous call, action timers advance
	/// by delta_time, and the party countdown runs last. It always returns false.
	/// </summary>
	public bool UpdateStatus(float current_day, float delta_time)
	{
		bool finished = false;

		// On the first call last_day is 0, so delta_time is used instead; otherwise the whole
		// current day count would be applied at once.
		float day_delta = current_day - last_day;
		if(last_day == 0) 
		{
			day_delta = delta_time;
		}

		UpdateAttributes(day_delta);
		
		switch(action)
		{
		// Rest ends when energy reaches 99.99. The main youtuber saves and goes idle, while
		// another character in the player list only saves and keeps its action. In every case the
		// engine is told the rest is over.
		case YoutuberAction.Resting:
			//Wait until sleeping time is over
			if(energy >= 99.99f)
			{
				if (this == Game.instance.GetEngine().youtuber) {
					Game.instance.GetEngine().save();
					setAction(YoutuberAction.Idle);
				} else if (Game.instance.IsInPlayers(GetID())) {
					Game.instance.GetEngine().save();
				}
				Game.instance.GetEngine().OnRestingComplete(GetID());
			}
			break;
		case YoutuberAction.Coursing:
			// Control editor creativo
			if (Engine.Get().courses.IsCourseActive(GetID())) {

				// Course progress is driven by the mean of energy and hunger for the main player.
				// Other characters always count as 100, so they never reach the stop below.
				float current_needs = (energy + hunger) / 2;
				if (GetID() != Engine.Get().youtuber.GetID()) {
					current_needs = 100;
				}

				// Returns true when the course is complete. EndCourse then opens the results
				// screen for the main player or sends another character back to idle.
				if (Engine.Get().courses.Update(delta_time, current_needs, GetID())) {
					EndCourse();
				}
				
				if (current_needs <= 20) {
					PlayerStateManager player = Game.instance.GetPlayerFromId(GetID(), true);
					player.ChangeState(EPlayerStates.PS_Idle);
					player.CancelCurrentAction();
				}
			}
			break;
		case YoutuberAction.CreateMusic:
			// Composition countdown in game days. At zero, the main player in slot 0 is sent idle
			// and the composition result screen is shown.
			createCompositionRemainingTime -= delta_time;
			if (createCompositionRemainingTime <= 0) {
				Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
				Game.instance.player[0].CancelCurrentAction();
				UIComposition uic = (UIComposition) UIController.instance.GetScreen(UIController.EPopup.CreateComposition);
				UIController.instance.ShowScreen(UIController.EPopup.CreateComposition, uic.ShowResult);
				Engine.Get().Fire_OnCreateMusicFinished();
			}
			break;
		case YoutuberAction.CreateRecetaAuto:
			createCompositionRemainingTime -= delta_time;
			if (createCompositionRemainingTime <= 0) {
				PlayerStateManager player = Game.instance.GetPlayerFromId(GetID(), true);
				player.ChangeState(EPlayerStates.PS_Idle);
				player.CancelCurrentAction();
				// The recipe result is flagged as ready instead of showing a screen, and the same
				// finished event as for music is fired.
				this.hasRecetaReady = true;
				this.isDiscoveringReceta = false;
				Engine.Get().Fire_OnCreateMusicFinished();
			}
			break;

		case YoutuberAction.Interaction:
			break;
		case YoutuberAction.ChatingFriend:
			
			// Esperar 6 segundos y que mire
			float chat_delta = current_day - last_action_change;
			// 0.3 of a game day after last_action_change, the main player is sent back to idle.
			if(chat_delta > 0.3f)
			{
				Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
				Game.instance.player[0].CancelCurrentAction();
			}
			if (futureFriendChat != null) {
				// Reaching the next level threshold ends the chat. For relation 2, a popup with
				// the _no_relation_increase_until_meet text is also shown.
				if (futureFriendChat.Level >= FriendData.GetNextLevel(futureFriendChat)) {
					Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
					Game.instance.player[0].CancelCurrentAction();

					// Mensaje en caso de no poder aumentar mas las relaciones de ese amigo
					if (futureFriendChat.Relation == 2)
					{
						YoutuberController neutralYoutuber = new YoutuberController();
						neutralYoutuber.Init(YoutuberDAO.GetYoutuber((int)futureFriendChat.Youtuber));
						
						UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_no_relation_increase_until_meet_title"), LocaleManager.getLiteral("_no_relation_increase_until_meet"), neutralYoutuber);
					}
				}
				// Relations 0 to 2 keep growing by chat_relation_increase per real second, scaled
				// inside IncreaseFriendLevelRelation.
				if (futureFriendChat.Relation == 0 || futureFriendChat.Relation == 1 || futureFriendChat.Relation == 2) {
					IncreaseFriendLevelRelation(futureFriendChat, Time.deltaTime * chat_relation_increase);
				}
			}
			
			break;
		case YoutuberAction.WaitingForPC:
			break;
		case YoutuberAction.DoingJob:
			float workTimeMultiplier = delta_time;
			
			// Job countdown in game days; when it runs out, the job is paid through AwardJob.
			jobRemainingTime -= workTimeMultiplier; 
			if(jobRemainingTime <= 0)
			{	
				setAction(YoutuberAction.Idle);
				Game.instance.GetEngine().OnJobFinished(0);
				AwardJob(futureWork);
			}
			break;

		case YoutuberAction.Studying:
			float studyTimeMultiplier = 0.5f;

			// Detects the crossing of a multiple of 5 study hours by comparing values modulo 5.
			// Going from 4.9 to 5.1 gives 4.9 and 0.1, a gap above 4, so one study session is
			// counted and the action is cancelled. This works only when a single step adds less
			// than 1 hour.
			if (Mathf.Abs((ExamDAO.GetNext().Hours_study_week % 5) - ((ExamDAO.GetNext().Hours_study_week + (delta_time * 24f * studyTimeMultiplier)) % 5)) > 4) {
				Game.instance.player[0].CancelCurrentAction();

				ExamDAO.GetNext().Times_study_month += 1;
				ExamDAO.GetNext().Times_study_week += 1;
				ExamDAO.Save();

				Game.instance.GetEngine().missions.SetProgressByObjective("mis_go_school", 1);
			}

			// Study time accrues at half speed: one game hour adds 0.5 study hours (delta_time ×
			// 24 × 0.5).
			ExamDAO.GetNext().Hours_study_week += delta_time * 24f * studyTimeMultiplier;
			// Above 20 hours, the week total is pinned to 20.00001, saved, and the study is
			// cancelled.
			if (ExamDAO.GetNext().Hours_study_week > 20f) {
				ExamDAO.GetNext().Hours_study_week = 20.00001f;
				Game.instance.player[0].CancelCurrentAction();
				ExamDAO.Save();
			}
			break;
		case YoutuberAction.Exam:
			// Without a next exam the action ends at once; otherwise the exam completes 1/12 of a
			// game day (two hours) after its day starts.
			if (ExamDAO.GetNext() == null) {
				setAction(YoutuberAction.Idle);
				Game.instance.GetEngine().OnJobFinished(0);
			}
			else if (current_day >= ExamDAO.GetNext().Day + 1f/12f) {
				ExamDAO.ExamFinished(true);
				setAction(YoutuberAction.Idle);
				Game.instance.GetEngine().OnJobFinished(0);
			}
			break;
		case YoutuberAction.VideoOutside:
			float timeMultiplier = delta_time;
			
			jobRemainingTime -= timeMultiplier; 
			if(jobRemainingTime <= 0)
			{		
				setAction(YoutuberAction.Idle);
				Game.instance.GetEngine().OnJobFinished(0);
			}
			break;
		
		case YoutuberAction.RespondingComments:
		if(responseEndTime == 0)
		{	
			// The configured reply time in real seconds becomes game days by dividing by seconds
			// per day and by the speed factor. Example: 30 s at 600 s per day and speed 2 gives
			// 0.025 day.
			responseEndTime = DAOExcel.Game_balance.comment_report_time.Value / Engine.Get().seconds_per_day / Engine.Get().SpeedFactor;
		}
			
			var responseDelta = current_day - last_action_change;
			
			// Progress is the fraction of the cycle elapsed; for example, 0.0125 day of 0.025
			// gives 0.5.
			myplayerStateManager.SetStatePercentage(responseDelta / responseEndTime);

			// After a full cycle the length is cleared, so the next tick recomputes it.
			if(responseDelta > responseEndTime){
				responseEndTime = 0;
				
			}
			
			break;
		default:
			break;

		}		

		// The party countdown runs for whichever character ticks while a house or outside party is
		// active, and every listed guest gains relation on each tick.
		if(Game.instance.isParty || Game.instance.isPartyOutside)
		{
			partyRemainingTime -= delta_time;
			if(currentFriendsParty != null)
			for(var i = 0; i < currentFriendsParty.Length; ++i)
			{
				IncreaseFriendLevelRelation(currentFriendsParty[i], Time.deltaTime * party_relation_increase);
			}
			if(partyRemainingTime <= 0)
			{
				Debug.Log("End party!");

				// Ending a party clears all four base speeds, so any base rate set for the party
				// stops.
				base_energy_speed = 0;
				base_hunger_speed = 0;
				base_motivation_speed = 0;
				base_social_speed = 0;

				if(Game.instance.isParty){
					//Detach the player
					
					Game.instance.isParty = false;
					setAction(YoutuberAction.Idle);
					Game.instance.DismissFriendsParty();
				}else if(Game.instance.isPartyOutside){
					//Detach the player
					
					Game.instance.isPartyOutside = false;

					setAction(YoutuberAction.Idle);
					Game.instance.OnPartyOutsideFinished();
				}
				
				// Listeners are told that the timed event has ended, for both kinds of party.
				EventEndTimeEvent ev = new EventEndTimeEvent();
				EventMessagingManager.TriggerEvent(ev);

			}
		}	
		
		// Kept for the next call's day_delta.
		last_day = current_day;

		return finished;
	}
	

	public void setAction(YoutuberAction ac)
	{
		action = ac;
	}

	/// <summary>
	/// The main player gets the course results screen. Any other character goes back to idle, its
	/// queued order and current action are dropped, and an AI collaborator is forced to move.
	/// </summary>
	public void EndCourse(){
	
		if (GetID() == Engine.Get().youtuber.GetID()) {
			UICourseResult.yid = Engine.Get().youtuber.GetID();

			UIController.instance.ShowScreen(UIController.EPopup.CourseResults);
		} else {
			setAction(YoutuberAction.Idle);
			PlayerStateManager p = Game.instance.GetPlayerFromId(GetID(), true);
			if (p != null) {
				if (p.currentOrderQueue != null) {
					p.currentOrderQueue.wantedState = EPlayerStates.PS_Idle;
				}
				p.ChangeState(EPlayerStates.PS_Idle);
				p.CancelCurrentAction();
				AI_Colaborator c = p.GetComponent<AI_Colaborator>();
				if (c != null) {
					c.forceMove = true;
				}
			}
		}

	}

#endregion


	void AwardParty(DAO.Event p) {
		if (p == null) {
			return;
		}
	}

	/// <summary>
	/// Paid jobs (Money &gt; 0) add money, mission progress and worked hours. Unpaid ones count as
	/// study time weighted by the current needs.
	/// </summary>
	void AwardJob(Jobs_data w) {
		if (w.Money > 0) 
		{
			Game.instance.GetEngine().AddMoney(w.Money);
		}
		if (w.Money > 0) {
			Engine.Get().missions.SetProgressByObjective("mis_work", 1);
			Game.instance.GetEngine().numHoursWork += w.Hours;
		} else {
			// Example: hunger and energy at 50 give (50 + 50 + 25) / 199 ≈ 0.63, so a 4-hour
			// session adds about 2.5 hours. At 100 each, the factor is capped at 0.99. The week
			// total is then capped at 20.
			float hungerAndEnergyMod = Mathf.Min(0.99f, ((hunger + energy + 25) / 199));
			ExamDAO.GetNext().Hours_study_week += w.Hours * hungerAndEnergyMod;
			ExamDAO.GetNext().Times_study_month += 1;
			ExamDAO.GetNext().Times_study_week += 1;
			Game.instance.GetEngine().missions.SetProgressByObjective("mis_go_school", 1);
			if (ExamDAO.GetNext().Hours_study_week > 20) {
				ExamDAO.GetNext().Hours_study_week = 20f;
			}
			ExamDAO.Save();
		}
	}

	/// <summary>
	/// Scales the raw increase into relation levels and passes it to FriendData.IncreaseLevel.
	/// Example: 1 point becomes 1/60 ≈ 0.0167, is doubled at speed factor 2 to 0.033, and is then
	/// multiplied by 1 plus the perk for the relation.
	/// </summary>
	public void IncreaseFriendLevelRelation(Friend_data f, float inc, bool autoSave = true)
	{
		// Adjust expected views
		inc /= expectation_video_views_per_level;

		// The speed factor applies only while game time is running.
		if(!Game.instance.GetEngine().isTimePaused)
		{
			inc *= Game.instance.GetEngine().SpeedFactor;
		}
		float incMod = 1;

		// Relations 0 and 1 use the FriendsProgress perk, and relations 2, 3 and 5 use
		// MoreThanFriendsProgress; any other relation gets no perk.
		if (f.Relation == 0 || f.Relation == 1) {
			incMod += Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.FriendsProgress);
		} else if (f.Relation == 2 || f.Relation == 3 || f.Relation == 5) {
			incMod += Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.MoreThanFriendsProgress);
		}

		// A true result from IncreaseLevel ends a running chat; for relations 0, 1 and 7 it also
		// advances the relation through FriendData.IncreaseRelation.
		if(FriendData.IncreaseLevel(f, inc * incMod, autoSave))
		{
			if (action == YoutuberAction.ChatingFriend) {
				Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
				Game.instance.player[0].CancelCurrentAction();
				
				
				// Mensaje en caso de no poder aumentar mas las relaciones de ese amigo
				if (f.Relation == 2 || f.Relation == 3)
				{
					YoutuberController neutralYoutuber = new YoutuberController();
					neutralYoutuber.Init(YoutuberDAO.GetYoutuber((int)f.Youtuber));
					
					UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_no_relation_increase_until_meet_title"), LocaleManager.getLiteral("_no_relation_increase_until_meet"), neutralYoutuber);
				}
			}
			
			if (f.Relation == 7 || f.Relation == 0 || f.Relation == 1)
			{
				FriendData.IncreaseRelation(f);
			}
		}
	}

	/// <summary>
	/// Adds the course's five skill gains through the clamped setters, unless this character
	/// already has the course recorded. It then reports the lowest skill to the life objective.
	/// </summary>
	public void AwardCourseSkills(Course_state course)
	{
		if (Game.instance.GetEngine().courses.HasCourse((Courses.CourseType) (int) course.Course_type, GetID())) {
			return;
		}
		Course c = Game.instance.GetEngine().courses.GetCourse((Courses.CourseType) (int) course.Course_type);

		sound += c.Audio;
		acting += c.Interpret;
		editing += c.Edition;
		scripting += c.Script;
		effects += (c.Effects);

		float myCapacity = Mathf.Min(sound, Mathf.Min(acting, Mathf.Min(editing, Mathf.Min(scripting, effects))));
		Game.instance.GetEngine().lifeObjectives.CheckObjective("_mission_personality_genius", myCapacity);
	}

	/// <summary>
	/// A like ratio above 0.65 counts as VeryGood (+40 motivation); anything else, including
	/// exactly 0.65, counts as Bad (−20).
	/// </summary>
	private void checkMotivationVideoPublished(float like_ratio){
		if(like_ratio > 0.65f)
		{
			motivationAction(YoutuberMotivationLevels.VeryGood);
		}
		else
		{
			motivationAction(YoutuberMotivationLevels.Bad);
		}
	}
	




	/// <summary>
	/// Set by Init(Youtuber) when this Id appears in a non-main player slot; it freezes social life
	/// in UpdateAttributes.
	/// </summary>
	public bool isColaborador;
	/// <summary>
	/// Set when the automatic recipe countdown finishes, at the same time as isDiscoveringReceta is
	/// cleared.
	/// </summary>
	public bool hasRecetaReady;
	public bool isDiscoveringReceta;

	public void SetFutureCourse(Course _course){

		futureCourse = _course;
	}
	
	public Course GetFutureCocurse(){
		
		return futureCourse;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so any index of the chosen array can
	/// come out and none past its end.
	/// </summary>
	static public string GetRandomName(AvatarData.ESex sex)
	{
		string name = string.Empty;
		if(sex == AvatarData.ESex.Male)
		{
			name = maleNames[UnityEngine.Random.Range(0, maleNames.Length)];
		}
		else
		{
			name = femaleNames[UnityEngine.Random.Range (0, femaleNames.Length)];	
		}
		return name;
	}

	/// <summary>
	/// The record's Id, narrowed to int.
	/// </summary>
	public int GetID() {
		return (int)data.Id;
	}
		   


	Friend_data futureFriendHistory;


	/// <summary>
	/// Sums the social and motivation rewards of every equipped cloth and stores them times 24 as
	/// party-only offsets, clearing the energy and hunger offsets. Example: two items with social
	/// 0.5 and 1 give 1.5 × 24 = 36.
	/// </summary>
	public void SetOffsetAttributes() {
		Cloth_item[] a= ClothDAO.GetClothEquipped(this);
		float social = 0f;
		float motiv = 0f;
		for (int i = 0; i < a.Length; ++i) {
			social += a[i].Reward_social;
			motiv  += a[i].Reward_motivation;
		}
		offset_energy_speed = 0;
		offset_hunger_speed = 0;
		offset_motivation_speed = motiv*24;
		offset_social_speed = social*24;
	}
}
