greet = {|name| console.puts("hello, " + name)};
greet("world");
sum = 0;
4.times({|i| sum = sum + i});
console.puts(sum);
sum * 2
